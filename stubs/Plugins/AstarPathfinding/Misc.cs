// Stand-in for the A* Pathfinding Project's small helpers: Mathfx, AstarSerializer, JsonFx attributes, voxel spans, and the type names its interfaces use.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public static class Mathfx
	{
		public static int Abs(int a) { return a < 0 ? -a : a; }
		public static int Max(int a, int b) { return a > b ? a : b; }
	}

	// Keeps Unity object references by name for a graph's settings; a value comes back under the name it was added with.
	public class AstarSerializer
	{
		Dictionary<string, Object> refs = new Dictionary<string, Object>();

		public void AddUnityReferenceValue(string key, Object value)
		{
			refs[key] = value;
		}

		public Object GetUnityReferenceValue(string key, System.Type type, Object defaultValue)
		{
			Object v;
			return refs.TryGetValue(key, out v) && v != null && type.IsInstanceOfType(v) ? v : defaultValue;
		}
	}

	public class BBTree
	{
	}

	public struct GraphHitInfo
	{
	}

	public class GraphUpdateObject
	{
	}
}

namespace Pathfinding.Serialization.JsonFx
{
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class JsonOptInAttribute : System.Attribute
	{
	}

	[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
	public class JsonMemberAttribute : System.Attribute
	{
	}
}

// Only named by a using line in the game.
namespace JsonFx.Json
{
}

// One solid run of voxels in a column, from bottom to top, in a singly linked list.
public class VoxelSpan
{
	public uint bottom, top;
	public int area;
	public VoxelSpan next;

	public VoxelSpan(uint bottom, uint top, int area)
	{
		this.bottom = bottom;
		this.top = top;
		this.area = area;
	}
}

public class VoxelArea
{
	public const uint MaxHeight = 65536;
}
