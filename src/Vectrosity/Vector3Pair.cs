/*
 * Holds two 3D points, p1 and p2, as a plain value pair.
 */
namespace Vectrosity {
	public struct Vector3Pair {
		public UnityEngine.Vector3 p1, p2;
		
		public Vector3Pair (UnityEngine.Vector3 point1, UnityEngine.Vector3 point2) {
			p1 = point1;
			p2 = point2;
		}
	}
}
