/*
 * Reads a slash-separated level file into LevelData. Each line's first field picks a parser that
 * fills tile bits, colours, the player start, the light, props, texts or enemies. Tiles live in a
 * 31 by 31 grid, and file coordinates are shifted by 15 so that -15..15 become indices 0..30.
 * EnemyData also has a comma-separated text form: Import reads it and ToString writes it. Load
 * builds enemies from slash fields instead. Load must run with bOnlyLoadMeta false before any tile
 * or list parser or GetDataAtMapPosition, because it creates the grid and lists they write to.
 */
using UnityEngine;
using System.Collections.Generic ;
using System.IO ;

/// <summary>
/// Patrol route of one enemy; the waypoint, rotation and pause arrays are read side by side per
/// waypoint.
/// </summary>
public class EnemyData
{
	public int iEnemyId ; 
	public Vector3 vStartPosition ; 
	public Vector3 [] vWayPointData ; 
	public float [] fRotationData ; 
	public float [] fPauseData ; 

	public EnemyData ()
	{

	}

	public EnemyData ( string importData )
	{
		Import ( importData ) ; 
	}

	/// <summary>
	/// Expects id,startX,startZ,x:z:x:z:,rotations,pauses. For "3,1,2,4:5:6:7:" the result is id 3,
	/// start (1,0,2), waypoints (4,0,5) and (6,0,7), and zeroed rotation and pause arrays of length
	/// 2. When a fifth field is present, a sixth must be too.
	/// </summary>
	public void Import ( string import )
	{
		string [] data = import.Split ( ',' ) ; 

		iEnemyId = int.Parse ( data [ 0 ] ) ;

		vStartPosition = new Vector3 ( float.Parse ( data [ 1 ] ) , 0 , float.Parse ( data [ 2 ] ) ) ; 

		// Removing empty entries drops the trailing colon, so four numbers give two waypoints.
		string [] waypointData = data [ 3 ].Split ( new string [] { ":" } , System.StringSplitOptions.RemoveEmptyEntries ) ; 

		vWayPointData = new Vector3 [ waypointData.Length/2 ] ; 

		int j = 0 ; 

		for ( int i = 0 ; i < waypointData.Length ; i += 2 )
		{		
			vWayPointData [ j ] = new Vector3 ( float.Parse( waypointData [ i ] ) , 0 , float.Parse( waypointData [ i + 1 ] ) ) ; 

			j ++ ; 
		}

		if ( data.Length > 4 )
		{
			// The trailing colon leaves an empty entry, which is dropped, so "0:0:" gives two entries.
			waypointData = data [ 4 ].Split ( new char [] { ':' } , System.StringSplitOptions.RemoveEmptyEntries ) ; 

			fRotationData = new float [ waypointData.Length ] ; 
			
			for ( int i = 0 ; i < waypointData.Length ; i ++ )
			{		
				if ( waypointData [ i ].Trim ().Length > 0 )
					fRotationData [ i ] = float.Parse( waypointData [ i ] ) ; 
			}
			
			waypointData = data [ 5 ].Split ( new char [] { ':' } , System.StringSplitOptions.RemoveEmptyEntries ) ; 
			
			fPauseData = new float [ waypointData.Length ] ; 
			
			for ( int i = 0 ; i < waypointData.Length ; i ++ )
			{		
				if ( waypointData [ i ].Trim ().Length > 0 )
					fPauseData [ i ] = float.Parse( waypointData [ i ] ) ; 
			}
		}
		else
		{
			fRotationData = new float  [ vWayPointData.Length ];
			fPauseData = new float [ vWayPointData.Length ] ; 
		}
	}

	/// <summary>
	/// Writes the layout Import reads, with ':' after every value; read back, the arrays keep their
	/// lengths.
	/// </summary>
	public override string ToString ()
	{
		string returnString = string.Empty ; 

		returnString += string.Empty + iEnemyId ;

		returnString += "," + vStartPosition.x + "," + vStartPosition.z + "," ; 

		for ( int i = 0 ; i < vWayPointData.Length ; i ++ )
		{
			returnString += vWayPointData [ i ].x + ":" + vWayPointData [ i ].z + ":" ; 
		}

		returnString += "," ; 
		
		for ( int i = 0 ; i < fRotationData.Length ; i ++ )
		{
			returnString += fRotationData [ i ] + ":" ; 
		}
		
		returnString += "," ; 
		
		for ( int i = 0 ; i < fPauseData.Length ; i ++ )
		{
			returnString += fPauseData [ i ] + ":" ; 
		}

		return returnString ; 
	}
}

/// <summary>
/// One placed prop; its text form is name,x,y,z,rotation.
/// </summary>
public class PropData
{
	public string sPropName ; 
	public Vector3 vPropPosition ; 
	public float fPropRotation ; 

	public PropData ()
	{

	}

	public PropData ( string importData )
	{
		string [] data = importData.Split ( ',' ) ; 

		sPropName = data [ 0 ] ; 
		vPropPosition = new Vector3 ( float.Parse ( data [ 1 ] ) , float.Parse ( data [ 2 ] ) , float.Parse ( data [ 3 ] ) ) ; 
		fPropRotation = float.Parse ( data [ 4 ] ) ; 
	}

	public override string ToString ()
	{
		return sPropName + "," + vPropPosition.x + "," + vPropPosition.y + "," + vPropPosition.z + "," + fPropRotation ; 
	}
}

/// <summary>
/// One text object; its text form is x,y,z,text, with the text last so that it may hold commas.
/// </summary>
public class TextData
{
	public Vector3 vTextPosition ; 
	public string sText ; 

	public TextData ()
	{

	}

	public TextData ( string importData )
	{
		string [] data = importData.Split ( new char [] { ',' } , 4 ) ; 

		vTextPosition = new Vector3 ( float.Parse ( data [ 0 ] ) , float.Parse ( data [ 1 ] ) , float.Parse ( data [ 2 ] ) ) ; 
		sText = data [ 3 ] ; 
	}

	public override string ToString ()
	{
		return vTextPosition.x + "," + vTextPosition.y + "," + vTextPosition.z + "," + sText ; 
	}
}

public class LevelData
{
	// Meta data
	public int iMapInGame ; 
	public string sLevelName ; 
	public string sDescription ; 
	public bool bUnlocked ; 
	public float fMapTime ; 
	public float fLevelPercentageRequirement ; 
	
	// colours
	public Color cWallColor ;  
	public Color cFloorColor ;  
	public Color cPropColor ;  	
	public Color cFilterColor ; 
	public Color cLightColor ; 
	
	// Map Data
	public int [ , ] iMapData ; 
	
	// Player data
	public Vector3 vPlayerStartPosition ; 
	public float fPlayerStartRotation ; 

	// Light Data
	public Vector2 vLightRotation ;


	// prop data
	public List<PropData> lPropData ; 

	// enemy data
	public List<EnemyData> lEnemyData ; 

	// text data
	public List<TextData> lText ; 
	
	/// <summary>
	/// Filter and light colours keep the Color default, so their alpha stays 0, while wall, floor
	/// and prop are white with alpha 1. The colour parsers only set r, g and b.
	/// </summary>
	public LevelData()
	{
		iMapInGame = -1 ; 
		sLevelName = "Unknown" ; 
		bUnlocked = true ; 
		fLevelPercentageRequirement = 0 ; 
		cWallColor = cFloorColor = cPropColor = Color.white ; 
	}
	
	public void Save ()
	{
	}
	
	/// <summary>
	/// Lines are handled in file order, and unknown tags are skipped. A repeated colour or light
	/// line overwrites the earlier one. With bOnlyLoadMeta true, the grid and lists are left as
	/// they were.
	/// </summary>
	public void Load ( string sName , bool bIsLocal , bool bOnlyLoadMeta )
	{
		using (StreamReader sr = File.OpenText(sName)) 
		{    
			string s = string.Empty;
			
			// load data is cheaper than a level
			if ( bOnlyLoadMeta == false )
			{
				// Holds coordinates -15..15 once they are shifted by 15.
				iMapData = new int[31,31] ; 
				lPropData = new List<PropData> () ; 				
				lEnemyData = new List <EnemyData> () ; 
				lText = new List<TextData> () ; 
			}
			
			// Parse tile data from the file
			while ( ! sr.EndOfStream ) 
			{
				s = sr.ReadLine();
				
				if ( s == null ) 
				{
					break ; 
				}
				
				// break up the data
				string [] data = s.Split ( new char [] { '/' } ) ; 
				// The metaData line is parsed in both load kinds.
				switch ( data [ 0 ] )
				{
				case "metaData" : 
					ParseMetadata ( data ) ; 
					break ; 
				}

				// don't bother if this is metadata
				if ( bOnlyLoadMeta == false ) 
				{			
							switch( data [ 0 ] )
							{
							case "w_colour" : 
									ParseWallColor ( data ) ; 
								break ; 
								
							case "p_colour" : 
									ParsePropColor ( data ) ; 
								break ; 
								
							case "f_colour" : 
									ParseFloorColor ( data ) ; 
								break ; 
								
							case "player" : 
									ParsePlayer ( data ) ; 
								break ; 
								
							case "wall" : 
									ParseWall ( data ) ; 
								break ; 
								
							case "floorPiece" : 
									ParseFloor ( data ) ; 
								break ; 
								
							case "prop" : 
									ParseProp ( data ) ; 
								break ; 
								
							case "camera" : 
									ParseCamera ( data ) ; 
								break ; 
								
							case "light" : 
									ParseLight ( data ) ; 
								break ; 

							case "enemy" :
									ParseEnemy ( data ) ; 
							break ; 

							case "text" : 
									ParseText ( data ) ; 
								break ; 
							}
				}
			}
		}
	}
	
	// Note- passed parameters are always offset by 15 to assume that 
	//		 actual grid centre is (15,15)
	public int GetDataAtMapPosition ( int xPos , int yPos )
	{
		// can only query data that was loaded
		if ( iMapData == null ) 
		{
			// Thrown until a full Load has created the grid.
			throw ( new System.Exception ( "Level data currently not loaded" ) ) ; 
		}
		
		// invalid input, return 0
		if ( xPos < 0 || xPos > 30 || yPos < 0 || yPos > 30 )
		{
			// An index outside 0..30 reads as 0, the same as an empty tile; for example, (31,5)
			// returns 0.
			return 0 ; 
		}		

		return iMapData [ xPos , yPos ] ; 
	}
	
	private void ParseMetadata ( string [] data )
	{
		// The fields are map index, name, description, unlock flag, time and percentage. Since
		// lines split on '/', the name and description cannot contain it.
		iMapInGame = int.Parse ( data [ 1 ] ) ; 
		sLevelName = data [ 2 ] ; 
		sDescription = data [ 3 ] ; 
		// Only an exact 1 unlocks the level; any other integer locks it.
		bUnlocked = int.Parse ( data [ 4 ] ) == 1; 
		fMapTime = float.Parse ( data [ 5 ] ) ; 
		fLevelPercentageRequirement = float.Parse ( data [ 6 ] ) ; 
	}
	
	private void ParseWallColor ( string [] data )
	{
		cWallColor.r = float.Parse ( data [ 1 ] ) ; 
		cWallColor.g = float.Parse ( data [ 2 ] ) ; 
		cWallColor.b = float.Parse ( data [ 3 ] ) ; 
	}
	
	private void ParsePropColor ( string [] data )
	{
		cPropColor.r = float.Parse ( data [ 1 ] ) ; 
		cPropColor.g = float.Parse ( data [ 2 ] ) ; 
		cPropColor.b = float.Parse ( data [ 3 ] ) ; 
	}
	
	private void ParseFloorColor ( string [] data )
	{
		cFloorColor.r = float.Parse ( data [ 1 ] ) ; 
		cFloorColor.g = float.Parse ( data [ 2 ] ) ; 
		cFloorColor.b = float.Parse ( data [ 3 ] ) ; 
	}
	
	private void ParsePlayer ( string [] data )
	{
		vPlayerStartPosition = new Vector3 ( float.Parse ( data [ 1 ] ) , 0 , float.Parse ( data [ 2 ] ) ) ; 
		fPlayerStartRotation = float.Parse ( data [ 3 ] ) ;
	}
	
	private void ParseWall ( string [] data )
	{
		int x = 0 ; 
		int y = 0 ; 
		// For example, "wall/2/-3/2.4" targets grid cell [17,12].
		x = int.Parse ( data [ 1 ] ) + 15 ;
		y = int.Parse ( data [ 2 ] ) + 15 ; 
		int iSide = -1 ; 
		// Side tokens map to the bits 4, 8 and 16. Any other token leaves iSide at -1.
		switch ( data [ 3 ])
		{
		case "1.2" : 		
			iSide = (int)EnumLevelObject.eWallShort ; 
			break ; 
		case "2.4" : 			
			iSide = (int)EnumLevelObject.eWallMedium ; 
			break ; 
		case "3.6" : 
			iSide = (int)EnumLevelObject.eWallTall ; 
			break ; 
		}
		
		// add a wall to that tile
		if ( iMapData [ x , y ] == 0 )
		{						
			// Only an untouched cell takes a wall. A second wall, or a wall after a floorPiece on
			// the same cell, is dropped, so walls must come before floors in the file. ORing -1
			// into an empty cell sets it to -1.
			iMapData [ x , y ] |= iSide ; 												
		}	
	}
	
	private void ParseFloor ( string [] data )
	{
		int x = 0 ; 
		int y = 0 ; 
		x = int.Parse ( data [ 1 ] ) + 15 ;
		y = int.Parse ( data [ 2 ] ) + 15 ; 
		
		// Bit 2 is added on top of any wall bit; for example, wall 8 followed by a floor gives 10.
		iMapData [ x , y ] |=  (int)EnumLevelObject.eFloor;
	}
	
	private void ParseProp ( string [] data )
	{
		PropData prop = new PropData () ; 
		prop.sPropName = data [ 1 ] ; 
		prop.vPropPosition = new Vector3 ( float.Parse ( data [ 2 ] ) , float.Parse( data [ 3 ] ) , float.Parse ( data [ 4 ] ) ) ; 
		prop.fPropRotation = float.Parse ( data [ 5 ] ) ; 
		
		lPropData.Add ( prop ) ; 
	}
	
	private void ParseCamera ( string [] data )
	{
		// Fields 1 and 2 of a camera line are not read; fields 3 to 5 are the filter colour.
		cFilterColor.r = float.Parse ( data [ 3 ] ) ; 
		cFilterColor.g = float.Parse ( data [ 4 ] ) ; 
		cFilterColor.b = float.Parse ( data [ 5 ] ) ; 
	}
	
	private void ParseLight ( string [] data )
	{
		// Fields 1 and 2 are the light rotation, and fields 3 to 5 its colour.
		vLightRotation.x = float.Parse ( data [ 1 ] ) ; 
		vLightRotation.y = float.Parse ( data [ 2 ] ) ; 
		cLightColor.r = float.Parse ( data [ 3 ] ) ; 
		cLightColor.g = float.Parse ( data [ 4 ] ) ; 
		cLightColor.b = float.Parse ( data [ 5 ] ) ; 
	}

	private void ParseEnemy ( string [] data )
	{		
		EnemyData enemy = new EnemyData () ; 

		enemy.iEnemyId = int.Parse ( data [ 1 ] ) ; 

		// The start position is the first waypoint triple, fields 3 to 5, so even a count of 0
		// needs those fields.
		enemy.vStartPosition = new Vector3 ( float.Parse ( data [ 3 ] ) , float.Parse ( data [ 4 ] ) , float.Parse ( data [ 5 ] ) ) ; 

		// Field 2 holds the waypoint count n. Fields from 3 on are n x/y/z triples, then n
		// rotations, then n pauses. With n = 2, the waypoints are fields 3 to 8, the rotations
		// fields 9 to 10 and the pauses fields 11 to 12.
		int waypointCount = int.Parse ( data [ 2 ] ); 

		enemy.vWayPointData = new Vector3 [ waypointCount ] ; 
		enemy.fRotationData = new float [ waypointCount ] ; 
		enemy.fPauseData = new float [ waypointCount ] ; 

		for ( int i = 0 ; i < waypointCount ; i ++ )
		{			
			float xData = float.Parse ( data [ 3 + ( i*3 ) ] ) ; 
			float yData = float.Parse ( data [ 4 + ( i*3 )] ) ; 
			float zData = float.Parse ( data [ 5 + ( i*3 )] ) ; 
			
			enemy.vWayPointData [ i ] = new Vector3 ( xData , yData , zData ) ; 
			enemy.fRotationData [ i ] = float.Parse( data [ 3 + int.Parse (data [ 2 ]) *3 + i ]) ; 
			enemy.fPauseData [ i ] = float.Parse( data [ 3 + int.Parse (data [ 2 ]) *4 + i ]) ; 
		}

		lEnemyData.Add ( enemy ) ; 
	}

	private void ParseText ( string [] data )
	{	
		TextData text = new TextData () ; 

		// The text line is text/x/z/string, and only the first string field is kept, since a '/'
		// inside the text would split it.
		text.vTextPosition = new Vector3 ( float.Parse ( data [ 1 ] ) , 0 , float.Parse ( data [ 2 ] ) ) ; 
		text.sText = data [ 3 ] ; 

		lText.Add ( text ) ; 
	}
}
