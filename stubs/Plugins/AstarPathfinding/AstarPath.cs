// Stand-in for the A* Pathfinding Project's AstarPath, AstarData and Seeker: graphs, scans and path requests.
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;
	public AstarData astarData = new AstarData();
	public NavGraph[] graphs { get { return astarData.graphs; } }

	void Awake()
	{
		active = this;
		astarData.Awake();
	}

	void OnDestroy()
	{
		if (active == this) active = null;
	}

	public void Scan()
	{
		foreach (NavGraph g in graphs) g.Scan();
	}

	// The real one queues paths and answers a frame or more later; here the path is computed at once.
	public static void StartPath(Path p)
	{
		p.Calculate(active.graphs);
		if (p.callback != null) p.callback(p);
	}
}

public class Seeker : MonoBehaviour
{
	// Post-processing as the seeker's start/end modifier does it: the ends snap to the points asked for.
	public void OnPathComplete(Path p)
	{
		List<Vector3> v = p.vectorPath;
		if (!p.error && v.Count > 0)
		{
			v[0] = p.startPoint;
			v[v.Count - 1] = p.endPoint;
		}
	}
}

namespace Pathfinding
{
	public class AstarData
	{
		public NavGraph[] graphs = new NavGraph[0];

		// The real one deserialises the graphs here; graphs made in code only lose their scanned nodes.
		public void Awake()
		{
			foreach (NavGraph g in graphs) g.nodes = null;
		}
	}
}
