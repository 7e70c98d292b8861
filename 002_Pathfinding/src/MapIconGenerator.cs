/*
 * Draws a map's 31 by 31 layout as a small icon, one pixel per cell: floor cells take the floor
 * colour, wall cells the wall colour (darker for lower walls) and empty cells stay clear. The
 * community map code is the same layout as text, one hex digit per cell (the cell's flags halved).
 */
using UnityEngine;
using System.Text;

public class MapIconGenerator
{
	public Texture2D GenerateMapIcon ( MapObject map )
	{
		Texture2D icon = new Texture2D ( 31 , 31 ) ; 

		for ( int x = 0 ; x < 31 ; x ++ )
		{
			for ( int y = 0 ; y < 31 ; y ++ )
			{
				icon.SetPixel ( x , y , GetCellColour ( map , map.GetDataAtMapPosition ( x , y ) ) ) ; 
			}
		}

		icon.Apply () ; 
		return icon ; 
	}

	public string GenerateCommunityMapCode ( MapObject map )
	{
		StringBuilder code = new StringBuilder () ; 

		for ( int x = 0 ; x < 31 ; x ++ )
		{
			for ( int y = 0 ; y < 31 ; y ++ )
			{
				code.Append ( ( map.GetDataAtMapPosition ( x , y ) >> 1 ).ToString ( "x" ) ) ; 
			}
		}

		return code.ToString () ; 
	}

	private Color GetCellColour ( MapObject map , int data )
	{
		if ( ( data & (int)EnumLevelObject.eWallTall ) != 0 ) return map.LevelWallColour ; 
		if ( ( data & (int)EnumLevelObject.eWallMedium ) != 0 ) return map.LevelWallColour * 0.8f ; 
		if ( ( data & (int)EnumLevelObject.eWallShort ) != 0 ) return map.LevelWallColour * 0.6f ; 
		if ( ( data & (int)EnumLevelObject.eFloor ) != 0 ) return map.LevelFloorColour ; 
		return Color.clear ; 
	}
}
