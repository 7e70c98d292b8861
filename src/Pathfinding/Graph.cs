/*
 * Declares extra abilities a pathfinding graph can offer: building a funnel corridor of left and
 * right portal points along a node path, exposing navmesh vertices and a bounding-box tree,
 * line-of-sight tests, settings serialisation, and area updates.
 */
using UnityEngine;

public interface IFunnelGraph {
    /// <summary>
    /// With a void return, the corridor comes back only through the left and right lists that the
    /// caller passes in.
    /// </summary>
    void BuildFunnelCorridor(System.Collections.Generic.List<Pathfinding.Node> path, int sIndex, int eIndex, System.Collections.Generic.List<Vector3> left, System.Collections.Generic.List<Vector3> right);

    void AddPortal(Pathfinding.Node n1, Pathfinding.Node n2, System.Collections.Generic.List<Vector3> left, System.Collections.Generic.List<Vector3> right);
}

namespace Pathfinding {
    public interface INavmesh {
        Int3[] vertices { get; set; }
        BBTree bbTree { get; set; }
    }

    public interface IRaycastableGraph {
        bool Linecast(Vector3 start, Vector3 end);
        bool Linecast(Vector3 start, Vector3 end, Node hint);
        bool Linecast(Vector3 start, Vector3 end, Node hint, out GraphHitInfo hit);
    }

    /// <summary>
    /// Unlike ISerializableObject, this takes the target graph explicitly, so one editor object can
    /// serialise settings for a graph other than itself.
    /// </summary>
    public interface ISerializableGraphEditor {
        void SerializeSettings(NavGraph target, AstarSerializer serializer);
        void DeSerializeSettings(NavGraph target, AstarSerializer serializer);
    }

    public interface ISerializableObject {
        void SerializeSettings(AstarSerializer serializer);
        void DeSerializeSettings(AstarSerializer serializer);
    }

    public interface IUpdatableGraph {
        void UpdateArea(GraphUpdateObject o);
    }
}
