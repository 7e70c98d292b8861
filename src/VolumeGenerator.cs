/*
 * Builds a 31 by 31 pathfinding graph from the controller's map data, with one node per map cell.
 * Scan needs both the controller and its mapData; without either it returns and leaves the nodes
 * as they were. A node is walkable when its map value equals 2. Each node gets a cost-1 link to
 * every in-range side neighbour whose value equals 2.
 */
using UnityEngine;

[Pathfinding.Serialization.JsonFx.JsonOptIn]
public class VolumeGenerator : Pathfinding.NavGraph {
	#region Variables
	[Pathfinding.Serialization.JsonFx.JsonMember]
	public GameController controller;
	#endregion
	public override void Scan() 
	{
		if(controller == null)
		{
			return;
		}

		if(controller.mapData == null)
		{
			return;
		}

		nodes = CreateNodes(31 * 31);
		for (int iXPos = 0; iXPos < 31; iXPos ++)
		{
			for (int iYPos = 0; iYPos < 31; iYPos ++)
			{
				int iNodeIndex = GetIndex(iXPos, iYPos);
				Pathfinding.Node newNode = nodes[iNodeIndex];
				newNode.walkable = CheckValidNeighbour(iXPos, iYPos);
				// Subtracting 15 centres the grid on the origin, so cells 0 to 30 cover -15 to 15
				// along X and Z at height 0.
				newNode.position = new Pathfinding.Int3(new Vector3(iXPos - 15, 0, iYPos - 15));

				// Links depend only on the neighbour's value, so a node that is not walkable
				// itself can still have outgoing links.
				if(ValidNode(iXPos + 1, iYPos) && CheckValidNeighbour(iXPos + 1, iYPos))
				{
					newNode.AddConnection(nodes[GetIndex(iXPos + 1, iYPos)], 1);
				}
				if(ValidNode(iXPos - 1, iYPos) && CheckValidNeighbour(iXPos - 1, iYPos))
				{
					newNode.AddConnection(nodes[GetIndex(iXPos - 1, iYPos)], 1);
				}
				if(ValidNode(iXPos, iYPos + 1) && CheckValidNeighbour(iXPos, iYPos  + 1))
				{
					newNode.AddConnection(nodes[GetIndex(iXPos, iYPos + 1)], 1);
				}
				if(ValidNode(iXPos, iYPos - 1) && CheckValidNeighbour(iXPos, iYPos - 1))
				{
					newNode.AddConnection(nodes[GetIndex(iXPos, iYPos - 1)], 1);
				}
				nodes[iNodeIndex] = newNode;
			}
		}
	}

	public override void OnDrawGizmos(bool drawNodes) {
		base.OnDrawGizmos(drawNodes);
		//We assume nodes are in a quad grid

		//draw nodes
		if (nodes != null) {
			for (int j=0;j<nodes.Length;j+=1) {
				Gizmos.DrawWireCube ((Vector3)nodes[j].position, Vector3.one);
			}
		}
	}

	#region Functions
	/// <summary>
	/// Row-major index: cell (3, 2) maps to 2 * 31 + 3 = 65.
	/// </summary>
	private int GetIndex(int x, int y)
	{
		return (y * 31) + x;
	}

	private bool ValidNode(int x, int y)
	{
		if(x < 0 || y < 0 || x > 30 || y > 30)
			return false;
		else
			return true;
	}

	private bool CheckValidNeighbour(int iNeighbourX, int iNeighbourY)
	{
		return controller.mapData.GetDataAtMapPosition(iNeighbourX, iNeighbourY) == (int)EnumLevelObject.eFloor;
	}


	/// <summary>
	/// True only when every bit of iTypeToCheck is set in iData; for example, 6 and 2 gives true,
	/// while 4 and 6 gives false.
	/// </summary>
	private bool MapDataMaskContains(int iData, int iTypeToCheck)
	{
		if((iData & iTypeToCheck) == iTypeToCheck)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	#endregion

	public void SerializeNodes ( Pathfinding.Node[] nodes, Pathfinding.AstarSerializer serializer ) {
		return;
	}
	
	public void DeSerializeNodes ( Pathfinding.Node[] nodes, Pathfinding.AstarSerializer serializer ) {
		return;
	}
	
	public void SerializeSettings ( Pathfinding.AstarSerializer serializer ) {
		serializer.AddUnityReferenceValue("controller", controller);
	}
	
	public void DeSerializeSettings ( Pathfinding.AstarSerializer serializer ) {
		controller = (GameController)serializer.GetUnityReferenceValue("controller", typeof(GameController), null);
	}
}
