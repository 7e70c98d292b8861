/*
 * Delegate signatures for graph, scan, path, node and next-target callbacks, plus enums for path
 * logging, graph debug display, distance heuristics, and a path's result and lifecycle state.
 */
using UnityEngine;

/** Signature for OnGraph callbacks.
 * \see \ref callbacks */
public delegate void OnGraphDelegate (Pathfinding.NavGraph graph);
public delegate void OnVoidDelegate ();
/** Signature for OnScan callbacks.
 * \see \ref callbacks */
public delegate void OnScanDelegate (AstarPath script);
public delegate void OnPathDelegate (Pathfinding.Path p);
public delegate void NodeDelegate (Pathfinding.Node node);
/// <summary>
/// Unlike the other delegates, this one returns an array of points, computed from the path and the
/// current position.
/// </summary>
public delegate Vector3[] GetNextTargetDelegate (Pathfinding.Path p, Vector3 currentPosition);

/** Sets the PathLog mode */
public enum PathLog {
    /** No logging. */
    None,
    /** Logs all paths as they are calculated, with short info. */
    Normal,
    /** Logs all paths as they are calculated, with detailed info. */
    Heavy,
    /** Logs paths to the in-game log. */
    InGame,
    /** Only log paths which ended with an error. */
    OnlyErrors
}

public enum GraphDebugMode {
    Areas,
    G,
    H,
    F,
    Penalty,
    Connections,
    Tags
}

public enum Heuristic {
    Manhattan,
    DiagonalManhattan,
    Euclidean,
    None
}

/// <summary>
/// NotCalculated is 0, so a new value starts there, and Partial is kept separate from both Complete
/// and Error.
/// </summary>
public enum PathCompleteState {
    NotCalculated,
    Error,
    Complete,
    Partial
}

/// <summary>
/// Created is 0, the default.
/// </summary>
public enum PathState {
    Created,
    PathQueue,
    Processing,
    ReturnQueue,
    Returned
}
