/*
 * Draws a 3D line along the route an NPC would walk between the editor's waypoints. UpdatePath
 * passes the waypoints to a WaypointPath, and its callback OnPathReturned replaces any earlier
 * line with the new one.
 */
using UnityEngine;
using Vectrosity;
using System.Collections.Generic;

public class UICanvasNPCEditor : UIEditorWindow
{
	public Seeker seeker;
	VectorLine line;
	public List<Vector3> path;
	public Material lineMaterial;
	private WaypointPath paths;
	public GameController controllerReference;

	public override void Show()
	{
		base.Show ();

		// Refresh the scene pathfinder
		controllerReference.ScanPathfinding( true );
	}

	public void UpdatePath()
	{
		// Fewer than two waypoints give no route, so any old line is removed and nothing is
		// requested.
		if(path.Count <= 1)
		{
			if(line != null)
			{
				VectorLine.Destroy( ref line );
				line = null;
			}
			return;
		}

		paths = new WaypointPath( path.ToArray(), OnPathReturned );
		paths.StartPath( seeker.OnPathComplete );
	}

	private void OnPathReturned( WaypointPath p )
	{
		if(line != null)
		{
			VectorLine.Destroy( ref line );
			line = null;
		}

		List<Vector3> curPath = new List<Vector3>( p.vectorPath );
		for(int i=0; i<curPath.Count; i++)
		{
			// Lifts each point 0.2 units on y above the computed path.
			curPath[i] += new Vector3(0, 0.2f, 0);
		}

		line = new VectorLine( "path", curPath.ToArray(), lineMaterial,2.0f, LineType.Continuous, Joins.Fill);
		line.Draw3D();
	}
}
