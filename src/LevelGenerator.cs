/*
 * Turns a MapObject's grid of cell bit masks into a playable level. LoadLevel first destroys
 * whatever an earlier load recorded in lGeneratedObjects. It then rebuilds the combined floor and
 * wall meshes, adds per-cell wall blocks and invisible border blockers, and spawns enemies, props
 * and text. Last, it places the player and applies the map's filter and light settings. Every
 * spawned object is added to lGeneratedObjects so that ClearGeneratedLevel can remove it before
 * the next load. Grid indices 0..30 map to world X/Z coordinates -15..15, with each cell a unit
 * square centred on its coordinate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Takes in a MapObject and generates the entire playable environment, including floors, walls, waypoints for enemies, enemies themselves, and props.
/// </summary>
public class LevelGenerator : MonoBehaviour {
	
	/// <summary>
	/// Indexed directly by EnemyData.iEnemyId, so the array order must match the ids stored in the
	/// map data.
	/// </summary>
	public GameObject[] enemyPrefabs;
	/// <summary>
	/// Looked up by GameObject name against PropData.sPropName; array position also matters because
	/// GenerateProp treats index 54 specially.
	/// </summary>
	public GameObject[] propPrefabs;
	public GameObject floorPrefab;
	public GameObject wallPrefab;
    /// <summary>
    /// Scene objects that need a MeshFilter and a Renderer; each load assigns them a fresh Mesh
    /// instead of instantiating anything, so they are not tracked in lGeneratedObjects.
    /// </summary>
    public GameObject generatedFloorMesh;
	public GameObject generatedWallMesh;
	/// <summary>
	/// Receives only wall cells whose top is at 1.2, while generatedWallMesh gets the 2.4 and 3.6
	/// walls.
	/// </summary>
	public GameObject generatedLowWallMesh;
	public GameObject invisibleWallPrefab;
    public GameObject textPrefab;
	/// <summary>
	/// Overwritten on every LoadLevel call; GenerateProp reads it, and a value of 2 suppresses the
	/// prop at prefab index 54.
	/// </summary>
	public int checkpointMode = 0;

	/// <summary>
	/// Every instantiated object from a load goes here so ClearGeneratedLevel can destroy them as a
	/// group.
	/// </summary>
	private List<GameObject> lGeneratedObjects = new List<GameObject>();



	

	/// <summary>
	/// Loads the level.
	/// </summary>
	/// <param name="map">Map.</param>
	/// <param name="playerObject">Player object.</param>
	/// <param name="cameraObject">Camera object.</param>
	/// <param name="lightObject">Light object.</param>
	/// <param name="passedCheckpointMode">Passed checkpoint mode.</param>
	public Rect LoadLevel(MapObject map, GameObject playerObject, GameObject cameraObject, GameObject lightObject, int passedCheckpointMode)
	{
		// The mode must be stored before props are generated, because GenerateProp reads the field
		// rather than a parameter.
		checkpointMode = passedCheckpointMode;
		if(lGeneratedObjects.Count != 0)
			ClearGeneratedLevel();

		//Setup floors+walls
		GenerateOptimizedFloor(map);
		// The optimized meshes are built before the per-cell loop below, which adds separate wall
		// blocks and invisible blockers on top of them.
		GenerateOptimizedWalls(map);
        // The Rect is used as a bounds accumulator: x and y hold the minimum X and Z edges, and
        // width and height hold the maximum edges, not sizes. The 1000/-1000 seeds ensure that the
        // first non-empty cell overwrites all four.
        Rect returnRect = new Rect(1000, 1000, -1000, -1000);

		//Determine best-fit size for filter circle
		for(int i = -1; i <= 31; i++)
		{
			// Both loops run from -1 to 31, one cell beyond the 0..30 grid on every side, so the
			// ring just outside the map is also tested for invisible blockers.
			for(int j = -1; j <= 31; j++)
			{

				// The four neighbour reads reach two cells outside the grid at the loop's
				// extremes, such as i = -1 reading i-1 = -2.
				int currentData = map.GetDataAtMapPosition(i, j);
				int leftData = map.GetDataAtMapPosition(i-1, j);
				int rightData = map.GetDataAtMapPosition(i+1, j);
				int upData = map.GetDataAtMapPosition(i, j-1);
				int downData = map.GetDataAtMapPosition(i, j+1);


				// Only cells with no data at all can receive an invisible blocker; any non-zero
				// cell instead widens the returned bounds.
				if(currentData == 0)
				{
					// An empty cell gets a blocker when its four neighbours are not all equal. For
					// example, left = floor and right = 0 differ, which marks an edge between
					// floor and emptiness.
					if(leftData != rightData || leftData != upData || leftData != downData)
					{
						int xPos = i - 15;
						int yPos = j - 15;
						GenerateInvisibleWall(xPos, yPos);
					}
                    else if(rightData == (int)EnumLevelObject.eFloor && upData == (int)EnumLevelObject.eFloor && downData == (int)EnumLevelObject.eFloor && leftData == (int)EnumLevelObject.eFloor)
                    {
                        // Also blocks an empty cell completely surrounded by floor, which the
                        // mismatch test above would miss because all four neighbours are equal.
                        int xPos = i - 15;
                        int yPos = j - 15;
                        GenerateInvisibleWall(xPos, yPos);
                    }
				}
                else
                {
                    // Each cell spans half a unit either side of its centre. For example, cell i =
                    // 0 (xPos = -15) pushes returnRect.x down to -15.5, and i = 30 pushes width up
                    // to 15.5.
                    int xPos = i - 15;
                    int yPos = j - 15;
                    if(xPos - 0.5f < returnRect.x)
                        returnRect.x = xPos - 0.5f;
                    if(xPos + 0.5f > returnRect.width)
                        returnRect.width = xPos + 0.5f;
                    if(yPos - 0.5f < returnRect.y)
                        returnRect.y = yPos - 0.5f;
                    if(yPos + 0.5f > returnRect.height)
                        returnRect.height = yPos + 0.5f;
                }

				// These blocks are placed in addition to the combined wall meshes. A cell carrying
				// more than one height flag gets one block per flag.
				if(MapDataMaskContains(currentData, (int)EnumLevelObject.eWallShort))
				{
					GenerateWall(i-15, j-15, 1.2f, map);
				}
				if(MapDataMaskContains(currentData, (int)EnumLevelObject.eWallMedium))
				{
					GenerateWall(i-15, j-15, 2.4f, map);
				}
				if(MapDataMaskContains(currentData, (int)EnumLevelObject.eWallTall))
				{
					GenerateWall(i-15, j-15, 3.6f, map);
				}

			}

		}

		// Enemies, props and text are spawned after the grid pass; their order among themselves
		// does not affect placement.
		foreach(EnemyData enemyData in map.LevelEnemies)
		{
			GenerateEnemy(enemyData);
		}
		foreach(PropData propData in map.LevelProps)
		{
			GenerateProp(propData, map);
		}
        foreach(TextData txtData in map.LevelTextObjects)
        {
            GenerateText(txtData, map);
        }
        
        // Delivered to every component on this GameObject that has a SetupLevelGenerator method,
        // passing the same map.
        SendMessage("SetupLevelGenerator", map);

		// The position is set directly before the setup message, and the Y rotation is applied
		// afterwards as a relative Rotate on the player's transform.
		playerObject.transform.position = map.LevelPlayerSpawnLocation;
		playerObject.SendMessage("setup", new System.Collections.ArrayList(){map.LevelPlayerSpawnLocation, map.LevelPlayerSpawnRotation});
		playerObject.GetComponent<Rigidbody>().transform.Rotate(new Vector3(0, map.LevelPlayerSpawnRotation, 0));
		// Requires a CC_PhotoFilter component on the camera object; GetComponent returns null
		// otherwise and the assignment throws.
		cameraObject.GetComponent<CC_PhotoFilter>().color = map.LevelFilterColour;
		// Resetting to identity before Rotate stops light rotations from accumulating across
		// repeated loads.
		lightObject.transform.localRotation = Quaternion.identity;
		lightObject.transform.Rotate(map.LevelLightRotation);
		lightObject.GetComponent<Light>().color = map.LevelLightColour;

        // Returns the min/max bounds accumulated above, encoded as described where returnRect is
        // created.
        return returnRect;
	}

	#region EnemyStuff
	public void ResetEnemies()
	{

	}
	#endregion




	private void GenerateEnemy(EnemyData enemyData)
	{
		// An iEnemyId outside enemyPrefabs' range throws here, before anything is added to
		// lGeneratedObjects.
		GameObject enemy = Instantiate(enemyPrefabs[enemyData.iEnemyId], enemyData.vStartPosition, Quaternion.identity) as GameObject;
		// Waypoints, rotations, pauses and the id are packed into one ArrayList because
		// SendMessage carries a single argument; the receiver must read them in this order.
		enemy.SendMessage("Setup", new System.Collections.ArrayList() {enemyData.vWayPointData, enemyData.fRotationData, enemyData.fPauseData, enemyData.iEnemyId});
		// Sent immediately after Setup so each enemy starts in its stopped state.
		enemy.SendMessage("EnemyStop");
		lGeneratedObjects.Add(enemy);
	}
	private void GenerateProp(PropData propData, MapObject mapData)
	{
        // -1 marks that no prefab name matched; in that case the prop is silently skipped.
        int prefabIndex = -1;
        // The search does not break on a match, so if several prefabs share a name, the last one
        // wins.
        for (int i = 0; i < propPrefabs.Length; i++)
        {
            if (propPrefabs[i].name == propData.sPropName)
            {
                prefabIndex = i;
            }
        }

        if (prefabIndex > -1)
        {
            // Returns before instantiating, so nothing is created or tracked for this prop.
            if (prefabIndex == 54 && checkpointMode == 2)
                return;
			
            GameObject prop = Instantiate(propPrefabs[prefabIndex], propData.vPropPosition, Quaternion.identity) as GameObject;
            // The two-argument Vector3 constructor sets z to 0, giving a pure Y-axis rotation in
            // degrees.
            prop.transform.Rotate(new Vector3(0, propData.fPropRotation));
            // The colour is set both on the root renderer's material and via SetColor, so the
            // prefab's own scripts can tint any other parts. A prefab without a Renderer on its
            // root throws here.
            prop.GetComponent<Renderer>().material.color = mapData.LevelPropColour;
            prop.SendMessage("SetColor", mapData.LevelPropColour);
            lGeneratedObjects.Add(prop);
        }

	}
    private void GenerateText(TextData txtData)
    {
        GameObject textObject = Instantiate(textPrefab, txtData.vTextPosition, Quaternion.identity) as GameObject;
        textObject.SendMessage("Setup", txtData.sText);
    }

	
	/// <summary>
	/// Builds two combined meshes of wall geometry: a top quad for each wall cell plus side bands
	/// only where the neighbouring cell is lower. Walls taller than 1.2 go into generatedWallMesh,
	/// and 1.2 walls go into generatedLowWallMesh.
	/// </summary>
	private void GenerateOptimizedWalls(MapObject mapData)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<int> wallTris = new List<int>();
		List<Color> colors = new List<Color>();
		List<Vector3> lowWallVertices = new List<Vector3>();
		List<int> lowWallTris = new List<int>();
		List<Color> lowWallcolors = new List<Color>();
		
		// Covers only the 0..30 grid; unlike LoadLevel's scan, no geometry is made outside it.
		for(int i = 0; i <= 30; i++)
		{
			for(int j = 0; j <= 30; j++)
			{
				int iWall = mapData.GetDataAtMapPosition(i, j);
				if(!MapDataMaskContains(iWall,(int)EnumLevelObject.eWallShort) && !MapDataMaskContains(iWall,(int)EnumLevelObject.eWallMedium) && !MapDataMaskContains(iWall,(int)EnumLevelObject.eWallTall))
					continue;

				// The checks run in order, so if several height flags are set, the tallest one
				// sets fHeight.
				float fHeight = 0;
				if(MapDataMaskContains(iWall,(int)EnumLevelObject.eWallShort))
					fHeight = 1.2f;
				if(MapDataMaskContains(iWall,(int)EnumLevelObject.eWallMedium))
					fHeight = 2.4f;
				if(MapDataMaskContains(iWall,(int)EnumLevelObject.eWallTall))
					fHeight = 3.6f;
				
				int xPos = i-15;
				int yPos = j-15;
				
				// Vertices and triangle indices for one cell are built with indices local to vData
				// and rebased when appended to a destination list.
				List<Vector3> vData = new List<Vector3>();
				List<int> tData = new List<int>();
				Vector3 vIndividual = Vector3.zero;
				int[] indiVert = new int[6];
				
				// Each quad uses six unshared vertices, two triangles of three, which lets every
				// triangle get its own flat colour later. Indices 4 and 5 duplicate the positions
				// of 1 and 2.
				vIndividual = new Vector3(xPos - 0.5f, fHeight, yPos - 0.5f);
				vData.Add(vIndividual);
				indiVert[0] = vData.Count-1;
				vIndividual = new Vector3(xPos + 0.5f, fHeight, yPos - 0.5f);
				vData.Add(vIndividual);
				indiVert[1] = vData.Count-1;
				vIndividual = new Vector3(xPos - 0.5f, fHeight, yPos + 0.5f);
				vData.Add(vIndividual);
				indiVert[2] = vData.Count-1;
				vIndividual = new Vector3(xPos + 0.5f, fHeight, yPos + 0.5f);
				vData.Add(vIndividual);
				indiVert[3] = vData.Count-1;
				vIndividual = new Vector3(xPos + 0.5f, fHeight, yPos - 0.5f);
				vData.Add(vIndividual);
				indiVert[4] = vData.Count-1;
				vIndividual = new Vector3(xPos - 0.5f, fHeight, yPos + 0.5f);
				vData.Add(vIndividual);
				indiVert[5] = vData.Count-1;
				
				tData.Add(indiVert[0]);
				tData.Add(indiVert[2]);
				tData.Add(indiVert[1]);
				tData.Add(indiVert[5]);
				tData.Add(indiVert[3]);
				tData.Add(indiVert[4]);


				// SetSideData gives the number of 1.2-unit bands exposed on each side. Index 0 is
				// j-1 (-Z), 1 is i+1 (+X), 2 is j+1 (+Z) and 3 is i-1 (-X).
				int[] sides = new int[4];
				SetSideData(mapData.GetDataAtMapPosition(i, j-1), iWall, ref sides, 0);
				SetSideData(mapData.GetDataAtMapPosition(i+1, j), iWall, ref sides, 1);
				SetSideData(mapData.GetDataAtMapPosition(i, j+1), iWall, ref sides, 2);
				SetSideData(mapData.GetDataAtMapPosition(i-1, j), iWall, ref sides, 3);


				// Band k spans heights fHeight-1.2*(k+1) to fHeight-1.2*k, working down from the
				// top. A 3.6 wall with sides = 2 gets bands 3.6..2.4 and 2.4..1.2.
				int k = 0;
				if(sides[0] > 0)
				{
					k = 0;
				
					for(; k < sides[0]; k++)
					{
						vIndividual = Vector3.zero;
						indiVert = new int[6];
						vIndividual = new Vector3(xPos - 0.5f, fHeight -1.2f * (k+1), yPos - 0.5f);
						vData.Add(vIndividual);
						indiVert[0] = vData.Count-1;
						vIndividual = new Vector3(xPos + 0.5f, fHeight -1.2f * (k+1), yPos - 0.5f);
						vData.Add(vIndividual);
						indiVert[1] = vData.Count-1;
						vIndividual = new Vector3(xPos - 0.5f, fHeight -1.2f * k, yPos - 0.5f);
						vData.Add(vIndividual);
						indiVert[2] = vData.Count-1;
						vIndividual = new Vector3(xPos + 0.5f, fHeight -1.2f * k, yPos - 0.5f);
						vData.Add(vIndividual);
						indiVert[3] = vData.Count-1;
						vIndividual = new Vector3(xPos + 0.5f, fHeight -1.2f * (k+1), yPos - 0.5f);
						vData.Add(vIndividual);
						indiVert[4] = vData.Count-1;
						vIndividual = new Vector3(xPos - 0.5f, fHeight -1.2f * k, yPos - 0.5f);
						vData.Add(vIndividual);
						indiVert[5] = vData.Count-1;
						
						tData.Add(indiVert[0]);
						tData.Add(indiVert[2]);
						tData.Add(indiVert[1]);
						tData.Add(indiVert[5]);
						tData.Add(indiVert[3]);
						tData.Add(indiVert[4]);

					}
				}
				
				if(sides[1] > 0)
				{
					k = 0;
					
					for(; k < sides[1]; k++)
					{
						vIndividual = Vector3.zero;
						indiVert = new int[6];
						vIndividual = new Vector3(xPos + 0.5f, fHeight -1.2f * (k+1), yPos - 0.5f);
						vData.Add(vIndividual);
						indiVert[0] = vData.Count-1;
						vIndividual = new Vector3(xPos + 0.5f, fHeight -1.2f * (k+1), yPos + 0.5f);
						vData.Add(vIndividual);
						indiVert[1] = vData.Count-1;
						vIndividual = new Vector3(xPos + 0.5f, fHeight -1.2f * k, yPos - 0.5f);
						vData.Add(vIndividual);
						indiVert[2] = vData.Count-1;
						vIndividual = new Vector3(xPos + 0.5f, fHeight -1.2f * k, yPos + 0.5f);
						vData.Add(vIndividual);
						indiVert[3] = vData.Count-1;
						vIndividual = new Vector3(xPos + 0.5f, fHeight -1.2f * (k+1), yPos + 0.5f);
						vData.Add(vIndividual);
						indiVert[4] = vData.Count-1;
						vIndividual = new Vector3(xPos + 0.5f, fHeight -1.2f * k, yPos - 0.5f);
						vData.Add(vIndividual);
						indiVert[5] = vData.Count-1;
						
						tData.Add(indiVert[0]);
						tData.Add(indiVert[2]);
						tData.Add(indiVert[1]);
						tData.Add(indiVert[5]);
						tData.Add(indiVert[3]);
						tData.Add(indiVert[4]);
					}
				}

				if(sides[2] > 0)
				{
					k = 0;
					
					for(; k < sides[2]; k++)
					{
						vIndividual = Vector3.zero;
						indiVert = new int[6];
						vIndividual = new Vector3(xPos + 0.5f, fHeight -1.2f * (k+1), yPos + 0.5f);
						vData.Add(vIndividual);
						indiVert[0] = vData.Count-1;
						vIndividual = new Vector3(xPos - 0.5f, fHeight -1.2f * (k+1), yPos + 0.5f);
						vData.Add(vIndividual);
						indiVert[1] = vData.Count-1;
						vIndividual = new Vector3(xPos + 0.5f, fHeight -1.2f * k, yPos + 0.5f);
						vData.Add(vIndividual);
						indiVert[2] = vData.Count-1;
						vIndividual = new Vector3(xPos - 0.5f, fHeight -1.2f * k, yPos + 0.5f);
						vData.Add(vIndividual);
						indiVert[3] = vData.Count-1;
						vIndividual = new Vector3(xPos - 0.5f, fHeight -1.2f * (k+1), yPos + 0.5f);
						vData.Add(vIndividual);
						indiVert[4] = vData.Count-1;
						vIndividual = new Vector3(xPos + 0.5f, fHeight -1.2f * k, yPos + 0.5f);
						vData.Add(vIndividual);
						indiVert[5] = vData.Count-1;
						
						tData.Add(indiVert[0]);
						tData.Add(indiVert[2]);
						tData.Add(indiVert[1]);
						tData.Add(indiVert[5]);
						tData.Add(indiVert[3]);
						tData.Add(indiVert[4]);
					}
				}
				
				if(sides[3] > 0)
				{
					k = 0;
					
					for(; k < sides[3]; k++)
					{
						vIndividual = Vector3.zero;
						indiVert = new int[6];
						vIndividual = new Vector3(xPos - 0.5f, fHeight -1.2f * (k+1), yPos + 0.5f);
						vData.Add(vIndividual);
						indiVert[0] = vData.Count-1;
						vIndividual = new Vector3(xPos - 0.5f, fHeight -1.2f * (k+1), yPos - 0.5f);
						vData.Add(vIndividual);
						indiVert[1] = vData.Count-1;
						vIndividual = new Vector3(xPos - 0.5f, fHeight -1.2f * k, yPos + 0.5f);
						vData.Add(vIndividual);
						indiVert[2] = vData.Count-1;
						vIndividual = new Vector3(xPos - 0.5f, fHeight -1.2f * k, yPos - 0.5f);
						vData.Add(vIndividual);
						indiVert[3] = vData.Count-1;
						vIndividual = new Vector3(xPos - 0.5f, fHeight -1.2f * (k+1), yPos - 0.5f);
						vData.Add(vIndividual);
						indiVert[4] = vData.Count-1;
						vIndividual = new Vector3(xPos - 0.5f, fHeight -1.2f * k, yPos + 0.5f);
						vData.Add(vIndividual);
						indiVert[5] = vData.Count-1;
						
						tData.Add(indiVert[0]);
						tData.Add(indiVert[2]);
						tData.Add(indiVert[1]);
						tData.Add(indiVert[5]);
						tData.Add(indiVert[3]);
						tData.Add(indiVert[4]);
					}
				}
				// Before a cell's triangles are appended, each local index is shifted by the
				// destination's current vertex count. For example, local index 3 becomes 27 if 24
				// vertices are already stored.
				if(fHeight > 1.2f)
				{
					for(int j2 = 0; j2 < tData.Count; j2++)
					{
						tData[j2] += vertices.Count;
					}
					wallTris.AddRange(tData);
					vertices.AddRange(vData);
					
				}
				else
				{
					for(int j2 = 0; j2 < tData.Count; j2++)
					{
						tData[j2] += lowWallVertices.Count;
					}
					lowWallTris.AddRange(tData);
					lowWallVertices.AddRange(vData);
				}

			}
		}
		
		// One colour is computed per triangle and added three times. Because each triangle owns
		// three consecutive vertices, colour entries line up one-to-one with vertices. The
		// brightness comes from Perlin noise sampled at (y + x, z) of the triangle's first vertex.
		for(int p = 0; p < wallTris.Count/3; p++)
		{
			Color color = Color.white;
			Vector3 v3Tri = vertices[wallTris[p*3]];
			float fColorBoost = Mathf.PerlinNoise(v3Tri.y+v3Tri.x, v3Tri.z);
			color = color * fColorBoost;

			colors.Add(color);
			colors.Add(color);
			colors.Add(color);
			
		}
		// A new Mesh is assigned even when there are no wall triangles, so geometry from a
		// previous level is cleared.
		Mesh ms = new Mesh();
		generatedWallMesh.GetComponent<MeshFilter>().mesh = ms;
		if(wallTris.Count > 0)
		{
			// Tall walls are tinted slightly lighter than low walls, which use LevelWallColour
			// unchanged.
			generatedWallMesh.GetComponent<Renderer>().material.color = mapData.LevelWallColour + new Color(0.05f, 0.05f, 0.05f, 0.05f);
			ms.vertices = vertices.ToArray();
			ms.colors = colors.ToArray();
			ms.triangles = wallTris.ToArray();
			
			ms.RecalculateNormals();
		}
		
		for(int p = 0; p < lowWallTris.Count/3; p++)
		{
			Color color = Color.white;
			Vector3 v3Tri = lowWallVertices[lowWallTris[p*3]];
			float fColorBoost = Mathf.PerlinNoise(v3Tri.y+v3Tri.x, v3Tri.z);
			color = color * fColorBoost;

			lowWallcolors.Add(color);
			lowWallcolors.Add(color);
			lowWallcolors.Add(color);
			
		}
		// Same pattern as the tall-wall mesh, applied to the 1.2-high walls.
		ms = new Mesh();
		generatedLowWallMesh.GetComponent<MeshFilter>().mesh = ms;
		if(lowWallTris.Count > 0)
		{
			generatedLowWallMesh.GetComponent<Renderer>().material.color = mapData.LevelWallColour;
			ms.vertices = lowWallVertices.ToArray();
			ms.colors = lowWallcolors.ToArray();
			ms.triangles = lowWallTris.ToArray();
			
			ms.RecalculateNormals();
		}
		
	}

	private void GenerateInvisibleWall(int xPos, int yPos)
	{
		// Placed at floor height y = 0 at the cell's world coordinate.
		GameObject invWall = Instantiate(invisibleWallPrefab, new Vector3(xPos, 0, yPos), Quaternion.identity) as GameObject;
		// The renderer is turned off so the object stays in the scene but is not drawn.
		invWall.GetComponent<Renderer>().enabled = false;
		lGeneratedObjects.Add(invWall);
	}
	/// <summary>
	/// Writes into sides[iSide] how many 1.2-unit bands of the wall in iWallData are higher than
	/// its neighbour: own level (short 1, medium 2, tall 3) minus the neighbour's level, or 0 if
	/// the neighbour is as tall or taller. For example, a tall wall next to a short wall gives 3 -
	/// 1 = 2, while a short wall next to any wall gives 0. The height blocks run in order, so with
	/// several flags set the tallest one decides.
	/// </summary>
	private void SetSideData(int iSideData, int iWallData, ref int[] sides, int iSide)
	{
		if(MapDataMaskContains(iWallData,(int)EnumLevelObject.eWallShort)){
			sides[iSide] = 1;
			if(MapDataMaskContains(iSideData,(int)EnumLevelObject.eWallShort)){
				sides[iSide] = 0;
			}
			if(MapDataMaskContains(iSideData,(int)EnumLevelObject.eWallMedium)){
				sides[iSide] = 0;
			}
			if(MapDataMaskContains(iSideData,(int)EnumLevelObject.eWallTall)){
				sides[iSide] = 0;
			}
		}
		if(MapDataMaskContains(iWallData,(int)EnumLevelObject.eWallMedium)){
			sides[iSide] = 2;
			if(MapDataMaskContains(iSideData,(int)EnumLevelObject.eWallShort)){
				sides[iSide] = 1;
			}
			if(MapDataMaskContains(iSideData,(int)EnumLevelObject.eWallMedium)){
				sides[iSide] = 0;
			}
			if(MapDataMaskContains(iSideData,(int)EnumLevelObject.eWallTall)){
				sides[iSide] = 0;
			}
		}
		if(MapDataMaskContains(iWallData,(int)EnumLevelObject.eWallTall)){
			sides[iSide] = 3;
			if(MapDataMaskContains(iSideData,(int)EnumLevelObject.eWallShort)){
				sides[iSide] = 2;
			}
			if(MapDataMaskContains(iSideData,(int)EnumLevelObject.eWallMedium)){
				sides[iSide] = 1;
			}
			if(MapDataMaskContains(iSideData,(int)EnumLevelObject.eWallTall)){
				sides[iSide] = 0;
			}
		}
	}

	//Create an optimized floor mesh
	private void GenerateOptimizedFloor(MapObject mapData)
	{
		// Floor geometry goes into one mesh rather than one object per cell. It is built the same
		// way as the top quads of the walls, with six vertices per cell.
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		List<Color> colors = new List<Color>();
		
		for(int i = 0; i <= 30; i++)
		{
			for(int j = 0; j <= 30; j++)
			{
				int iCurrent = mapData.GetDataAtMapPosition(i, j);
				// Only cells with the floor bit set get a quad; walls and empty cells are skipped.
				if(!MapDataMaskContains(iCurrent,(int)EnumLevelObject.eFloor))
					continue;

                int xPosition = i - 15;
                int yPosition = j - 15;

                //Create a vector for each new vertex, adding it to the vertex list
                Vector3 localVertex = Vector3.zero;
                int[] indiVertices = new int[6];
                // The floor sits at 0.005 instead of 0, keeping it just above the y = 0 plane.
                localVertex = new Vector3(xPosition - 0.5f, 0.005f, yPosition - 0.5f);
                vertices.Add(localVertex);
                indiVertices[0] = vertices.Count - 1;

                localVertex = new Vector3(xPosition + 0.5f, 0.005f, yPosition - 0.5f);
                vertices.Add(localVertex);
                indiVertices[1] = vertices.Count - 1;

                localVertex = new Vector3(xPosition - 0.5f, 0.005f, yPosition + 0.5f);
                vertices.Add(localVertex);
                indiVertices[2] = vertices.Count - 1;


                localVertex = new Vector3(xPosition + 0.5f, 0.005f, yPosition + 0.5f);
                vertices.Add(localVertex);
                indiVertices[3] = vertices.Count - 1;

                localVertex = new Vector3(xPosition + 0.5f, 0.005f, yPosition - 0.5f);
                vertices.Add(localVertex);
                indiVertices[4] = vertices.Count - 1;

                localVertex = new Vector3(xPosition - 0.5f, 0.005f, yPosition + 0.5f);
                vertices.Add(localVertex);
                indiVertices[5] = vertices.Count - 1;

                //Add triangle data 
                triangles.Add(indiVertices[0]);
                triangles.Add(indiVertices[2]);
                triangles.Add(indiVertices[1]);
                triangles.Add(indiVertices[5]);
                triangles.Add(indiVertices[3]);
                triangles.Add(indiVertices[4]);
			}

		}

		// Each floor triangle gets a single Perlin-noise brightness taken from its first vertex,
		// written once for each of its three vertices so the colour count matches the vertex
		// count.
		for(int i = 0; i < triangles.Count/3; i++)
		{
			Color color = Color.white;
			Vector3 v3Tri = vertices[triangles[i*3]];

			float fColorBoost = Mathf.PerlinNoise(v3Tri.y+v3Tri.x, v3Tri.z);

			color = color * fColorBoost;
			
			colors.Add(color);
			colors.Add(color);
			colors.Add(color);
			
		}

       
	    // A fresh mesh is assigned even for a map with no floor cells, so the previous floor does
	    // not persist.
	    Mesh ms = new Mesh();
        generatedFloorMesh.GetComponent<MeshFilter>().mesh = ms;
		if(triangles.Count > 0)
		{
            generatedFloorMesh.GetComponent<Renderer>().material.color = mapData.LevelFloorColour;
			ms.vertices = vertices.ToArray();
			ms.colors = colors.ToArray();
			ms.triangles = triangles.ToArray();
			
			ms.RecalculateNormals();
		}
	}
	private void GenerateFloor(int xPos, int yPos, MapObject mapData)
	{
		GameObject floor = Instantiate(floorPrefab, new Vector3(xPos, 0.005f, yPos), floorPrefab.transform.rotation) as GameObject;
		Material mMaterial = floor.GetComponent<Renderer>().material;
		mMaterial.color = mapData.LevelFloorColour;
		lGeneratedObjects.Add(floor);
	}
	private void GenerateWall(int xPos, int yPos, float fHeight, MapObject mapData)
	{
		// The prefab is centred at half the height and scaled to fHeight on Y, so its base sits at
		// y = 0. This assumes a unit-high prefab.
		GameObject wall = Instantiate(wallPrefab, new Vector3(xPos, fHeight / 2, yPos), Quaternion.identity) as GameObject;
		wall.transform.localScale = new Vector3(1f, fHeight, 1f);

        Material mMaterial;
        // Only the 1.2 height falls below 2, so short walls get LevelWallColour brightened by a
        // factor of 1.7.
        if (fHeight < 2f)
        {
            mMaterial = wall.GetComponent<Renderer>().material;
            mMaterial.color = mapData.LevelWallColour * 1.7f;
        }
        else
        {
            mMaterial = wall.GetComponent<Renderer>().material;
		    mMaterial.color = mapData.LevelWallColour;
        }
		lGeneratedObjects.Add(wall);
	}
    private void GenerateText(TextData data, MapObject map)
    {
        // Spawned at the stored position with no rotation; the text string is handed over through
        // the SetupText message.
        GameObject textGameObject = Instantiate(textPrefab, data.vTextPosition, Quaternion.identity) as GameObject;
        textGameObject.SendMessage("SetupText", data.sText);
        lGeneratedObjects.Add(textGameObject);
    }
	/// <summary>
	/// True only when every bit of iTypeToCheck is set in iData. For example, data 0b101 contains
	/// type 0b100 but not type 0b110.
	/// </summary>
	private bool MapDataMaskContains(int iData, int iTypeToCheck)
	{
		return ((iData & iTypeToCheck) == iTypeToCheck);
	}



	public void ClearGeneratedLevel()
	{
		// The null check skips entries already destroyed elsewhere, which compare equal to null in
		// Unity. Destroy takes effect at the end of the frame, so the objects still exist
		// immediately after this loop.
		foreach(GameObject generatedObject in lGeneratedObjects)
		{
			if(generatedObject != null)
				Destroy(generatedObject);
		}
		// Emptying the list prevents the next clear from touching destroyed objects and lets
		// LoadLevel skip the clear when nothing was generated.
		lGeneratedObjects.Clear();
	}

}
