/*
 * Defines a VectorLine variant built from 2D or 3D points, given as an array or a list; every
 * constructor passes the name, points, material and width to the base after a leading true.
 */
using System.Collections.Generic;

namespace Vectrosity {
	public class VectorPoints  : VectorLine {
		public VectorPoints (string name, UnityEngine.Vector2[] points, UnityEngine.Material material, float width) : base(true, name, points, material, width) {}
		public VectorPoints (string name, List<UnityEngine.Vector2> points, UnityEngine.Material material, float width) : base(true, name, points, material, width) {}
		public VectorPoints (string name, UnityEngine.Vector3[] points, UnityEngine.Material material, float width) : base(true, name, points, material, width) {}
		public VectorPoints (string name, List<UnityEngine.Vector3> points, UnityEngine.Material material, float width) : base(true, name, points, material, width) {}
	}
}
