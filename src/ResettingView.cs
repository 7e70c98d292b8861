/*
 * Recenters the VR headset pose whenever the R key is pressed.
 */
using UnityEngine;

public class ResettingView : MonoBehaviour {

	// Update is called once per frame
	void Update () {
         if (Input.GetKeyDown(KeyCode.R)) { OVRManager.display.RecenterPose(); }
    }
}
