// Stand-in for NGUI 2.x UICamera: selection/hover state, event notification by SendMessage, and keyboard events to the selected object.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
	static GameObject mSel;
	static readonly List<UICamera> mList = new List<UICamera>();
	static readonly KeyCode[] mKeys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.Escape };

	// Changing it sends OnSelect(false) to the old object and OnSelect(true) to the new one.
	public static GameObject selectedObject
	{
		get { return mSel; }
		set
		{
			if (mSel == value) return;
			GameObject old = mSel;
			mSel = value;
			Notify(old, "OnSelect", false);
			Notify(mSel, "OnSelect", true);
		}
	}

	public static bool IsHighlighted(GameObject go)
	{
		return go == hoveredObject || go == selectedObject;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	void OnEnable() { mList.Add(this); }

	void OnDisable() { mList.Remove(this); }

	// Only the first enabled camera handles input. Return also presses and clicks the selection (NGUI's submit key).
	void Update()
	{
		if (mList[0] != this) return;
		foreach (KeyCode k in mKeys)
			if (Input.GetKeyDown(k)) Notify(mSel, "OnKey", k);
		if (Input.GetKeyDown(KeyCode.Return)) Notify(mSel, "OnPress", true);
		if (!Input.GetKeyUp(KeyCode.Return)) return;
		GameObject go = mSel;
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
	}
}
