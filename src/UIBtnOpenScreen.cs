/*
 * Turns a click into a SHOW_SCREEN broadcast for the chosen screen, resetting the button animator
 * on enable and dropping all listeners on disable.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIBtnOpenScreen : MonoBehaviour
{
	public UIScreens screenToOpen;

	private Button btn;

	void OnEnable()
	{
		if (btn == null)
			btn = GetComponent<Button>();

		btn.animator.SetTrigger("Normal");
		btn.onClick.AddListener(OpenScreen);
	}
	
	private void OpenScreen()
	{
		// Opening LevelSelection also clears ProgressionManager.EditorDialogueLock before the
		// broadcast.
		if(screenToOpen == UIScreens.LevelSelection)
		{
			ProgressionManager.EditorDialogueLock = false;
        }
        Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, screenToOpen);
	}

	void OnDisable()
	{
		if (btn != null)
		{
			btn.onClick.RemoveAllListeners();
		}
	}

}
