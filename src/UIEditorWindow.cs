/*
 * Provides the base for editor panels: each enabled window listens for SHOW_EDITOR_WINDOW and
 * shows itself when the broadcast name matches UIEventToListenFor and hides otherwise. One
 * broadcast therefore leaves only the matching window visible. Showing and hiding toggle the first
 * child object, and Show also sets the initial UI selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIEditorWindow : MonoBehaviour 
{
	public string UIEventToListenFor;

	private GameObject  gWindow;

	public GameObject   InitialSelectedButton;

    public bool         bAutoShow = true;

	protected virtual void OnEnable()
	{
		// Caches the first child as the visible panel; Show and Hide fetch it again if it is still
		// null.
		gWindow = transform.GetChild(0).gameObject;
        Messenger<string>.AddListener("SHOW_EDITOR_WINDOW", UpdateWindow);
	}

    protected virtual void OnDisable()
    {
        Messenger<string>.RemoveListener("SHOW_EDITOR_WINDOW", UpdateWindow);
    }

    public virtual void Show()
    {
        SetDefaultButton();
        // When bAutoShow is false the panel is not toggled here, but the default button and the
        // selection are still applied.
        if (bAutoShow)
        {
            if (gWindow == null)
            {
                gWindow = this.transform.GetChild(0).gameObject;
            }

            gWindow.SetActive(true);
        }

        EventSystem.current.SetSelectedGameObject(InitialSelectedButton);
    }

    public virtual void SetDefaultButton()
    {

    }

    public virtual void Hide()
    {
        if (bAutoShow)
        {
            if (gWindow == null)
            {
                gWindow = this.transform.GetChild(0).gameObject;
            }

            gWindow.SetActive(false);
        }
    }

    private void UpdateWindow(string sEditorWindow)
    {
        if (UIEventToListenFor == sEditorWindow)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    protected virtual void UpdatedValues()
    {

    }
}
