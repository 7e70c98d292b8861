/*
 * Groups traced voxel contours with the bounds that contain them.
 */
using UnityEngine;

public class VoxelContourSet {
	public VoxelContour[] conts;
	public Bounds bounds;
}
