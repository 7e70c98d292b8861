/*
 * Drives one row of the control-remapping list: an action label plus primary and secondary key
 * texts, read from cInput at a fixed index. Clicking a key slot starts a coroutine that hands key
 * capture to cInput and waits for it to finish before refreshing the row. While capture runs,
 * keyboard navigation is off and the settings screen's reset is blocked through its static flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UICanvasControlScreenBinding : MonoBehaviour
{
	private int m_index;
	public Text txtPrimary, txtSecondary, txtBindingName;
	private UICanvasControlSettingsScreen m_settings;
	public UICanvasControlScreenButton left, right;

	/// <summary>
	/// Shared by all rows and built once, by the first Setup call; it maps cInput action names to
	/// language keys.
	/// </summary>
	private static Dictionary<string, string> _languageBindings;

	/// <summary>
	/// Time the last capture finished, shared by every row. Any row ignores clicks within 0.25 s of
	/// it: if capture finished at 10.0, a click at 10.2 is dropped and one at 10.3 starts capture.
	/// </summary>
	public static float LastBindingTime;

	public void Setup(int iIndex, UICanvasControlSettingsScreen settings)
	{
		if(_languageBindings == null)
		{
			_languageBindings = new Dictionary<string, string>();
			_languageBindings["moveUp"] = "UI_CONTROLS_MOVENORTH";
			_languageBindings["moveDown"] = "UI_CONTROLS_MOVESOUTH";
			_languageBindings["moveLeft"] = "UI_CONTROLS_MOVEWEST";
			_languageBindings["moveRight"] = "UI_CONTROLS_MOVEEAST";
			_languageBindings["lookUp"] = "UI_CONTROLS_LOOKNORTH";
			_languageBindings["lookDown"] = "UI_CONTROLS_LOOKSOUTH";
			_languageBindings["lookLeft"] = "UI_CONTROLS_LOOKWEST";
			_languageBindings["lookRight"] = "UI_CONTROLS_LOOKEAST";
			_languageBindings["leftTrigPos"] = "UI_CONTROLS_COVER";
			_languageBindings["rightTrigPos"] = "UI_CONTROLS_PROJECTILE";
			_languageBindings["whistle"] = "UI_CONTROLS_WHISTLE";
			_languageBindings["contextAction"] = "UI_CONTROLS_CONTEXT";
			_languageBindings["reset"] = "UI_CONTROLS_RESTART";
			_languageBindings["pause"] = "UI_CONTROLS_PAUSE";
		}
		m_settings = settings;
		m_index = iIndex;
		Reset();
		left.Setup(m_settings.m_scroll, m_settings.m_scrollTransform, m_settings.m_MaskTransform);
		right.Setup(m_settings.m_scroll, m_settings.m_scrollTransform, m_settings.m_MaskTransform);
	}

	public void Reset()
	{
		// Column 0 holds the action name, which must be a key of the map or the indexer throws.
		txtBindingName.text = LanguagesDatabase.GetLanguageValue(_languageBindings[cInput.GetText(m_index, 0)]);
		txtPrimary.text = cInput.GetText(m_index, 1);
		txtSecondary.text = cInput.GetText(m_index, 2);
	}

	public void ChangeBindingPrimary()
	{
		if(Time.time - LastBindingTime > 0.25f)
		{
			StartCoroutine(WaitForKey(1));
		}
	}

	public void ChangeBindingSecondary()
	{
		if(Time.time - LastBindingTime > 0.25f)
		{
			StartCoroutine(WaitForKey(2));
		}
	}

	IEnumerator WaitForKey(int iIndex)
	{
		UICanvasControlSettingsScreen.BlockReset = true;
		EventSystem.current.sendNavigationEvents = false;
		if(iIndex == 1)
		{
			txtPrimary.text = "...";
		}
		else
		{
			txtSecondary.text = "...";
		}

		// Waits until no key went down this frame, so the press that started the change is not
		// taken as the new binding.
		while(Input.anyKeyDown)
		{
			yield return 0;
		}

		
		if(iIndex == 1)
		{
			cInput.ChangeKey(m_index, iIndex, false, false, true, true, false);
		}
		else
		{
			cInput.ChangeKey(m_index, iIndex, false, true, false, false, true);
		}
		while(cInput.scanning)
		{
			yield return 0;
		}

		LastBindingTime = Time.time;
		Reset();
		EventSystem.current.sendNavigationEvents = true;
	}
}
