/*
 * Draws a map's 31 by 31 layout as a small icon, one pixel per cell: floor cells take the floor
 * colour, wall cells the wall colour (darker for lower walls) and empty cells stay clear. The
 * community map code is the same layout as text, one hex digit per cell (the cell's flags halved);
 * a community level that is not downloaded has no layout, so its icon is drawn from that code, in
 * grey and white as it has no colours yet.
 */
using UnityEngine;
using System.Text;

public class MapIconGenerator
{
	public Texture2D GenerateMapIcon ( MapObject map )
	{
		Texture2D icon = new Texture2D ( 31 , 31 ) ; 
		string code = map.LevelLayout == null ? map.CommunityMapIconCode : string.Empty ; 
		Color wall = code.Length > 0 ? Color.white : map.LevelWallColour ; 
		Color floor = code.Length > 0 ? Color.grey : map.LevelFloorColour ; 

		for ( int x = 0 ; x < 31 ; x ++ )
		{
			for ( int y = 0 ; y < 31 ; y ++ )
			{
				int data = code.Length > 0 ? System.Convert.ToInt32 ( code.Substring ( x * 31 + y , 1 ) , 16 ) << 1 : map.GetDataAtMapPosition ( x , y ) ; 
				icon.SetPixel ( x , y , GetCellColour ( wall , floor , data ) ) ; 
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

	private Color GetCellColour ( Color wall , Color floor , int data )
	{
		if ( ( data & (int)EnumLevelObject.eWallTall ) != 0 ) return wall ; 
		if ( ( data & (int)EnumLevelObject.eWallMedium ) != 0 ) return new Color ( wall.r * 0.8f , wall.g * 0.8f , wall.b * 0.8f , 1 ) ; 
		if ( ( data & (int)EnumLevelObject.eWallShort ) != 0 ) return new Color ( wall.r * 0.6f , wall.g * 0.6f , wall.b * 0.6f , 1 ) ; 
		if ( ( data & (int)EnumLevelObject.eFloor ) != 0 ) return floor ; 
		return Color.clear ; 
	}
}
