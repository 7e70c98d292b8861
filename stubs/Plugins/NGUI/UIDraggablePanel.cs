// Stand-in for NGUI 2.x UIDraggablePanel: scrolls the panel by moving its transform while keeping its clip region in place.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
	bool mInit;
	Vector3 mStart;

	void Start() { Init(); }

	// The position at start is the unscrolled one (contents at the top).
	void Init()
	{
		if (mInit) return;
		mInit = true;
		mStart = transform.localPosition;
	}

	public void MoveRelative(Vector3 relative)
	{
		Init();
		transform.localPosition += relative;
		UIPanel p = GetComponent<UIPanel>();
		Vector4 cr = p.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		p.clipRange = cr;
	}

	public void ResetPosition()
	{
		Init();
		MoveRelative(mStart - transform.localPosition);
	}
}
