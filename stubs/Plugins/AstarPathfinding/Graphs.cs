// Stand-in for the A* Pathfinding Project's graphs: Int3, Node, GridNode, NavGraph, GridGraph and GraphCollision.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	// World positions in millimetres: Int3 = Vector3 * 1000.
	public struct Int3
	{
		public const int Precision = 1000;
		public int x, y, z;

		public Int3(Vector3 p)
		{
			x = (int)System.Math.Round(p.x * Precision);
			y = (int)System.Math.Round(p.y * Precision);
			z = (int)System.Math.Round(p.z * Precision);
		}

		public static explicit operator Vector3(Int3 i)
		{
			return new Vector3(i.x / (float)Precision, i.y / (float)Precision, i.z / (float)Precision);
		}
	}

	public class Node
	{
		public bool walkable = true;
		public Int3 position;
		public Node[] connections = new Node[0];
		public int[] connectionCosts = new int[0];

		// Connecting to a node already connected only updates the cost.
		public void AddConnection(Node node, int cost)
		{
			int i = System.Array.IndexOf(connections, node);
			if (i < 0)
			{
				i = connections.Length;
				System.Array.Resize(ref connections, i + 1);
				System.Array.Resize(ref connectionCosts, i + 1);
				connections[i] = node;
			}
			connectionCosts[i] = cost;
		}
	}

	public abstract class NavGraph
	{
		public Node[] nodes;

		public virtual Node[] CreateNodes(int number)
		{
			Node[] n = new Node[number];
			for (int i = 0; i < number; i++) n[i] = new Node();
			return n;
		}

		public abstract void Scan();

		// Gizmos draw nothing in this engine, so the base graph adds nothing of its own.
		public virtual void OnDrawGizmos(bool drawNodes)
		{
		}
	}

	public class GraphCollision
	{
		public LayerMask mask, heightMask;
		public float diameter = 1, height = 2, fromHeight = 100;
		public bool heightCheck = true, collisionCheck = true;
	}

	public class GridGraph : NavGraph
	{
		public int width, depth;
		public float nodeSize = 1;
		public Vector3 center;
		public NumNeighbours neighbours = NumNeighbours.Eight;
		public GraphCollision collision = new GraphCollision();

		public override Node[] CreateNodes(int number)
		{
			Node[] n = new Node[number];
			for (int i = 0; i < number; i++) n[i] = new Nodes.GridNode();
			return n;
		}

		// Nodes sit at cell centres of a width x depth grid centred on `center`; row z holds nodes z*width..z*width+width-1.
		public override void Scan()
		{
			GridGraph[] reg = Nodes.GridNode.gridGraphs ?? new GridGraph[0];
			if (System.Array.IndexOf(reg, this) < 0)
			{
				System.Array.Resize(ref reg, reg.Length + 1);
				reg[reg.Length - 1] = this;
			}
			Nodes.GridNode.gridGraphs = reg;

			List<Bounds> blockers = new List<Bounds>();
			if (collision.collisionCheck)
				foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
					if (c.enabled && (collision.mask & (1 << c.gameObject.layer)) != 0) blockers.Add(c.bounds);

			nodes = CreateNodes(width * depth);
			Vector3 corner = center - new Vector3(width, 0, depth) * (nodeSize * 0.5f);
			float r = collision.diameter * nodeSize * 0.5f;
			for (int z = 0; z < depth; z++)
			{
				for (int x = 0; x < width; x++)
				{
					Node n = nodes[z * width + x];
					Vector3 p = corner + new Vector3((x + 0.5f) * nodeSize, 0, (z + 0.5f) * nodeSize);
					RaycastHit hit;
					if (collision.heightCheck)
					{
						if (Physics.Raycast(p + Vector3.up * collision.fromHeight, Vector3.down, out hit, collision.fromHeight + 0.005f, collision.heightMask)) p = hit.point;
						else n.walkable = false;
					}
					// The cell's column starts 1 cm above the ground so the floor under the node does not count.
					Vector3 min = new Vector3(p.x - r, p.y + 0.01f, p.z - r), max = new Vector3(p.x + r, p.y + collision.height, p.z + r);
					foreach (Bounds b in blockers)
						if (min.x < b.max.x && max.x > b.min.x && min.y < b.max.y && max.y > b.min.y && min.z < b.max.z && max.z > b.min.z) n.walkable = false;
					n.position = new Int3(p);
				}
			}

			// Straight neighbours first, then diagonals; a diagonal needs both straight cells beside it walkable (no corner cutting).
			int[] dx = { 0, 1, 0, -1, 1, 1, -1, -1 }, dz = { 1, 0, -1, 0, 1, -1, -1, 1 };
			int straight = (int)System.Math.Round(nodeSize * Int3.Precision), diagonal = (int)System.Math.Round(nodeSize * Int3.Precision * 1.41421356);
			int count = neighbours == NumNeighbours.Eight ? 8 : 4;
			for (int z = 0; z < depth; z++)
			{
				for (int x = 0; x < width; x++)
				{
					Node n = nodes[z * width + x];
					if (!n.walkable) continue;
					for (int d = 0; d < count; d++)
					{
						int nx = x + dx[d], nz = z + dz[d];
						if (nx < 0 || nz < 0 || nx >= width || nz >= depth || !nodes[nz * width + nx].walkable) continue;
						if (d >= 4 && !(nodes[z * width + nx].walkable && nodes[nz * width + x].walkable)) continue;
						n.AddConnection(nodes[nz * width + nx], d < 4 ? straight : diagonal);
					}
				}
			}
		}
	}
}

namespace Pathfinding.Nodes
{
	public class GridNode : Node
	{
		// Every grid graph scanned since this was last cleared; a scan adds its graph.
		public static GridGraph[] gridGraphs;
	}
}
