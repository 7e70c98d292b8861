/*
 * Stores the callback passed to Setup, which takes a binding name string.
 */
using UnityEngine;
using InControl;

public class UICanvasControllerSelectKey : MonoBehaviour
{
	public delegate void BindingChangedDelegate(string bind);
	public BindingChangedDelegate delegation;

	public void Setup(BindingChangedDelegate del)
	{
		delegation = del;
	}
}
