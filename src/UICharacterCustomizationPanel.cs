/*
 * Shows and hides the customisation panel in response to broadcast messages, swapping it with the
 * optional basic panel and fading its alpha over 0.2 seconds. Hiding deactivates the panel only
 * after the fade-out tween finishes.
 */
using UnityEngine;

public class UICharacterCustomizationPanel : MonoBehaviour {

	public GameObject gBasicPanel;
	public GameObject gPanel;

	private TweenAlphaRecursive hideTween;

	// Static methods
	public static void ShowPanel() {
		Messenger.Broadcast(UIEvents.SHOW_CHARACTER_CUSTOMIZATION);
	}

	public static void HidePanel() {
		Messenger.Broadcast(UIEvents.HIDE_CHARACTER_CUSTOMIZATION);
	}

	// Lifecycle functions
	void OnEnable() {
		Messenger.AddListener(UIEvents.SHOW_CHARACTER_CUSTOMIZATION, Show);
		Messenger.AddListener(UIEvents.HIDE_CHARACTER_CUSTOMIZATION, Hide);
	}

	void OnDisable() {
		Messenger.RemoveListener(UIEvents.SHOW_CHARACTER_CUSTOMIZATION, Show);
		Messenger.RemoveListener(UIEvents.HIDE_CHARACTER_CUSTOMIZATION, Hide);
	}

	void Show() {
		if (gBasicPanel != null) {
			gBasicPanel.SetActive(false);
		}
		// The panel must be active before the fade-in starts.
		gPanel.SetActive(true);
		TweenAlphaRecursive.Begin(gPanel, 0.2f, 1);
	}

	void Hide() {
		if (gBasicPanel != null) {
			gBasicPanel.SetActive(true);
		}
		// The tween is kept so that its finish callback can be removed once it fires.
		hideTween = TweenAlphaRecursive.Begin(gPanel, 0.2f, 0);
		hideTween.onFinished += FinishedHiding;
	}

	void FinishedHiding(UITweener tween) {
		hideTween.onFinished -= FinishedHiding;
		hideTween = null;
		gPanel.SetActive(false);
	}

}
