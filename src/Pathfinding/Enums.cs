/*
 * Option enums for grid scanning, plus plain data structs for voxel contours and meshes.
 */
namespace Pathfinding
{
	public enum RayDirection
	{
		Up, Down, Both
	}

	public enum ColliderType {
		Sphere,
		Capsule,
		Ray
	}

	/** The number of neighbours for each node. */
	public enum NumNeighbours {
		/// <summary>
		/// Four is 0, so an unset value means four neighbours.
		/// </summary>
		Four,
		Eight
	}
}

public struct VoxelContour
{
	public int nverts;
	public int[] verts;
	public int[] rverts;
	public int reg;
	public int area;
}

public struct VoxelMesh
{
	public Pathfinding.Int3[] verts;
	public int[] tris;
}
