// Stand-in for the A* Pathfinding Project's Path: an A* search between the walkable nodes nearest the start and end points.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Finds a route by A* search. Each end point snaps to the nearest walkable node in any graph
	/// with nodes, and nodes are opened by cost so far plus straight-line distance. The node chain
	/// fills path and its positions fill vectorPath; a failure sets Error and adds to errorLog.
	/// </summary>
	public class Path
	{
		public Vector3 startPoint, endPoint;
		public OnPathDelegate callback;
		public List<Node> path = new List<Node>();
		public List<Vector3> vectorPath = new List<Vector3>();
		public PathCompleteState CompleteState;
		public string errorLog = "";
		public bool error { get { return CompleteState == PathCompleteState.Error; } }

		public Path(Vector3 start, Vector3 end, OnPathDelegate callbackFunction)
		{
			startPoint = start;
			endPoint = end;
			callback = callbackFunction;
		}

		internal void Calculate(NavGraph[] graphs)
		{
			Node start = Nearest(graphs, startPoint), end = Nearest(graphs, endPoint);
			if (start == null || end == null)
			{
				Fail("No walkable node lies near the start or the end point");
				return;
			}
			Dictionary<Node, int> g = new Dictionary<Node, int> { { start, 0 } };
			Dictionary<Node, Node> parent = new Dictionary<Node, Node>();
			HashSet<Node> closed = new HashSet<Node>();
			PriorityQueue<Node, double> open = new PriorityQueue<Node, double>();
			open.Enqueue(start, H(start, end));
			Node n;
			double f;
			while (open.TryDequeue(out n, out f))
			{
				if (n == end)
				{
					for (; n != start; n = parent[n]) path.Add(n);
					path.Add(start);
					path.Reverse();
					foreach (Node p in path) vectorPath.Add((Vector3)p.position);
					CompleteState = PathCompleteState.Complete;
					return;
				}
				if (!closed.Add(n)) continue;
				for (int i = 0; i < n.connections.Length; i++)
				{
					Node m = n.connections[i];
					int cost = g[n] + n.connectionCosts[i], old;
					if (!m.walkable || closed.Contains(m) || g.TryGetValue(m, out old) && old <= cost) continue;
					g[m] = cost;
					parent[m] = n;
					open.Enqueue(m, cost + H(m, end));
				}
			}
			Fail("No walkable route joins the start to the end");
		}

		void Fail(string msg)
		{
			CompleteState = PathCompleteState.Error;
			errorLog += msg;
		}

		// Straight-line distance in Int3 units, the same units as the grid's connection costs.
		static double H(Node a, Node b)
		{
			double x = a.position.x - b.position.x, y = a.position.y - b.position.y, z = a.position.z - b.position.z;
			return System.Math.Sqrt(x * x + y * y + z * z);
		}

		static Node Nearest(NavGraph[] graphs, Vector3 p)
		{
			Node best = null;
			float bestDist = float.PositiveInfinity;
			foreach (NavGraph gr in graphs)
			{
				if (gr.nodes == null) continue;
				foreach (Node n in gr.nodes)
				{
					float d = ((Vector3)n.position - p).sqrMagnitude;
					if (n.walkable && d < bestDist)
					{
						best = n;
						bestDist = d;
					}
				}
			}
			return best;
		}
	}
}
