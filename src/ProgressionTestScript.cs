/*
 * Debug helper that, on each frame the A key goes down, writes ProgressionManager's completion
 * counts and tutorial flags to the Unity console.
 */
using UnityEngine;

public class ProgressionTestScript : MonoBehaviour {
	void Update () {
		if(Input.GetKeyDown(KeyCode.A)){
			Debug.Log("Core Complete: " + ProgressionManager.CoreMapsCompleted);
			Debug.Log("Total Complete: " + ProgressionManager.TotalMapsCompleted);
			Debug.Log("Show Tutorials: " + ProgressionManager.ShowTutorials);
			Debug.Log("Bugle Complete: " + ProgressionManager.TutorialBugleComplete);
			Debug.Log("Masquerade Complete: " + ProgressionManager.TutorialMasqueradeComplete);
		}
	}
}
