/*
 * Loads a map into play mode on click by sending the controller clear, read and start messages in
 * that order, then disables the UI camera. A per-frame coroutine keeps left-key navigation aimed
 * at whatever was selected last, and download callbacks report progress and either load the result
 * or show a timed error.
 */
using UnityEngine;
using System.Collections;

public class UIVRplayButton : MonoBehaviour {

	public GameObject Controller;
	public MapObject map;
	public UICamera cameraObject;

	void OnClick()
	{
		LoadMap (map);
	}

	void Start()
	{
		StartCoroutine (SetLeft ());
	}

	IEnumerator SetLeft()
	{
		GameObject previousSelectedObject = UICamera.selectedObject;
		UIButtonKeys buttonKeys = GetComponent<UIButtonKeys>();
		while (true) {
			// Ignores selection of this button itself, so left navigation keeps pointing back at
			// the button the user came from.
			if( previousSelectedObject != UICamera.selectedObject && UICamera.selectedObject != gameObject)
			{
				previousSelectedObject = UICamera.selectedObject;
				if( previousSelectedObject== null)
				{
					buttonKeys.selectOnLeft = null;
				}
				else{
					buttonKeys.selectOnLeft = previousSelectedObject.GetComponent<UIButtonKeys>();
				}
			
		}
			yield return null;
		}
	}

	void HandleOnDownloadUpdate(float progress) {
		// A progress of 0.5 shows as 50%.
		UIEventManager.ShowDialog("Downloading", (progress * 100).ToString()+"%", 0.0f);
	}
	void HandleOnLevelDownloaded(bool bSuccessful, MapObject mapObject, ERequestResult result) {
		CommunityManager.OnLevelDownloaded-= HandleOnLevelDownloaded;
		CommunityManager.OnDownloadUpdate -= HandleOnDownloadUpdate;

		if (result==ERequestResult.Success) {
			UIEventManager.HideDialog ();
			LoadMap (mapObject);

		} else {
			UIEventManager.ShowDialog("Error", "Level Download Failed", 0.0f);
			StartCoroutine(HideDialog());

		}

	}

	void LoadMap(MapObject mapObject)
	{

		Controller.SendMessage ("ClearLevel");

		Controller.SendMessage ("ReadFile", mapObject);

		Controller.SendMessage ("StartPlayNonEditMode");
		cameraObject.enabled=false;
		
	}
	
	IEnumerator HideDialog()
	{
		yield return new WaitForSeconds(1.0f);
		UIEventManager.HideDialog();
	}

}
