/*
 * Paths through a list of waypoints one leg at a time with the scene's pathfinder. Each leg's path
 * goes to the delegate given to StartPath, then its points are added to vectorPath (a joint point
 * shared by two legs only once). When the last leg is done, the completion delegate gets this object.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

public delegate void OnWaypointPathDelegate( WaypointPath p );

public class WaypointPath
{
	public List<Vector3> vectorPath = new List<Vector3>();

	private Vector3[] waypoints;
	private OnWaypointPathDelegate onComplete;
	private OnPathDelegate onLegComplete;
	private int iLeg;

	public WaypointPath( Vector3[] waypoints, OnWaypointPathDelegate onComplete )
	{
		this.waypoints = waypoints;
		this.onComplete = onComplete;
	}

	public void StartPath( OnPathDelegate onLegComplete )
	{
		this.onLegComplete = onLegComplete;
		vectorPath.Clear();
		iLeg = 0;
		StartLeg();
	}

	private void StartLeg()
	{
		if( iLeg >= waypoints.Length - 1 )
		{
			if( onComplete != null )
			{
				onComplete( this );
			}
			return;
		}
		AstarPath.StartPath( new Path( waypoints[iLeg], waypoints[iLeg + 1], OnLegReturned ) );
	}

	private void OnLegReturned( Path p )
	{
		if( onLegComplete != null )
		{
			onLegComplete( p );
		}

		foreach( Vector3 point in p.vectorPath )
		{
			if( vectorPath.Count == 0 || vectorPath[vectorPath.Count - 1] != point )
			{
				vectorPath.Add( point );
			}
		}

		iLeg++;
		StartLeg();
	}
}
