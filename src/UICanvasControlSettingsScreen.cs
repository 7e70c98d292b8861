/*
 * Builds and runs the control-remapping screen. On the first setup it creates one binding row per
 * unfiltered cInput entry; on later setups it refreshes the existing rows. It then selects the
 * first row. Apply returns to the settings screen. Reset restores the cInput defaults and
 * refreshes all rows, gated so it cannot fire during or just after a key capture. Rows read the
 * scroll fields and the static BlockReset flag directly.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UICanvasControlSettingsScreen : UICanvasScreen
{
	private List<UICanvasControlScreenBinding> Bindings;
    public GameObject gBindingPrefab;
    public Transform parentTransform;

    public GameObject gDiscardScreen;
    public GameObject gConflictScreen;

    public ScrollRect m_scroll;
    public RectTransform m_scrollTransform, m_MaskTransform;

    bool bConflicted;

    public string[] FilterNames;
    /// <summary>
    /// Action names from FilterNames that get no row.
    /// </summary>
    private List<string> _filter;

    /// <summary>
    /// Earliest time a reset may run; Update keeps pushing it 0.5 s past the last frame in which
    /// cInput was scanning.
    /// </summary>
    private float _resetTime;

    public static bool BlockReset;

	protected override void SetupCommonButtons()
	{
        _filter = new List<string>(FilterNames);
        BlockReset = false;
        SetupControls();
        // Assumes at least one row exists; child 1 of the first row becomes the initial selection.
        InitialSelectedButton = Bindings[0].transform.GetChild(1).gameObject;
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(InitialSelectedButton);

		base.SetupCommonButtons();
        //Back functionality means changes are saved
        SetupLeftButton(BackToSettings, LanguagesDatabase.GetLanguageValue("UI_OPTIONS_APPLY"), true);
        SetupRightButton(ResetSettings, LanguagesDatabase.GetLanguageValue("UI_OPTIONS_RESET_TO_DEFAULT"), true);
        bConflicted = false;
	}

    /// <summary>
    /// Returns to the settings screen
    /// </summary>
    private void BackToSettings()
    {
        Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.SettingsScreen);
    }

    void ResetSettings()
    {
        // Example: a capture ends at 5.0, so resets wait until after 5.5. Because the row set
        // BlockReset, the first reset after that only clears the flag, and a second press actually
        // resets the inputs.
        if (Time.time > _resetTime && !BlockReset)
        {
            cInput.ResetInputs();
            foreach (UICanvasControlScreenBinding _binding in Bindings)
            {
                _binding.Reset();
            }
        }

        if (Time.time > _resetTime && BlockReset)
        {
            BlockReset = false;
        }
    }

    void SetupControls()
    {
        if (Bindings == null)
        {
            Bindings = new List<UICanvasControlScreenBinding>();
            // Row positions in Bindings need not match cInput indices, since filtered entries are
            // skipped; each row keeps its own index i.
            for (int i = 0; i < cInput.length; i++)
            {
                if (!_filter.Contains(cInput.GetText(i, 0)))
                {
                    GameObject _gKey = (GameObject)Instantiate(gBindingPrefab);
                    _gKey.transform.SetParent(parentTransform);
                    // SetParent keeps world scale by default, so local scale is forced back to
                    // one.
                    _gKey.transform.localScale = Vector3.one;
                    UICanvasControlScreenBinding _binding = _gKey.GetComponent<UICanvasControlScreenBinding>();
                    _binding.Setup(i, this);
                    Bindings.Add(_binding);
                }
            }
        }
        else
        {
            foreach (UICanvasControlScreenBinding _binding in Bindings)
            {
                _binding.Reset();
            }
        }
    }

    void Update()
    {
        if (cInput.scanning)
        {
            _resetTime = Time.time + 0.5f;
        }
    }

    void BackToSettingsScreen()
    {
        gDiscardScreen.SetActive(true);
    }

    public void DiscardNo()
    {
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(InitialSelectedButton);
        gDiscardScreen.SetActive(false);
    }

    public void DiscardYes()
    {
        // Reloads the stored settings, dropping unsaved changes, before returning.
        SettingsManager.LoadSettings();
        Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.SettingsScreen);
    }

    public void ConflictNo()
    {
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(InitialSelectedButton);
        gConflictScreen.SetActive(false);
    }

    public void ConflictYes()
    {
        SettingsManager.LoadSettings();
        Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.SettingsScreen);
    }
}
