/*
 * Single scene-wide switcher between UI screens. It listens for SHOW_SCREEN and finds the matching
 * entry in Screens. A coroutine then hides the current screen, waits the time HideScreen returns,
 * finishes the hide, swaps the background sets and shows the new screen. Input through the volume
 * handler stays off for the whole transition. Start opens the logo screen, and Update labels the
 * active camera with a code derived from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InControl;
using UnityEngine.UI;

public class UICanvasController : MonoBehaviour
{
	private static UICanvasController m_instance;
	public VolumeInputHandler handler;
	public UICanvasScreen[] Screens;
	public GameObject[] gFilledBackground, gNonFilledBackground;
	private UICanvasScreen m_CurrentScreen;
	private Coroutine currentScreenOpenOperation;

	public Text camFeedText;
	public CanvasScaler scaler;

	public static UICanvasController Instance
	{
		get
		{
			// Logs, but still returns null, when no controller has been enabled.
			if(m_instance == null)
			{
				Debug.LogError("Cannot find the UICanvasController");
			}
			return m_instance;
		}
	}

	public UICanvasScreen ActiveCanvas { get { return m_CurrentScreen; } }

	void OnEnable()
	{
		scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
		SettingsManager.LoadSettings();
		if(m_instance != null)
		{
			// A second instance is reported and then replaces the first as Instance.
			Debug.LogError("Multiple UICanvasController, remove one!");
		}
		m_instance = this;

		Messenger<UIScreens>.AddListener(UIEvents.SHOW_SCREEN, OpenScreen);
	}

	void OnDisable()
	{
		Messenger<UIScreens>.RemoveListener(UIEvents.SHOW_SCREEN, OpenScreen);
	}

	void Start()
	{
		Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.LogoScreen);
	}

	public void OpenScreen(UIScreens screenType)
	{
		if(m_CurrentScreen != null)
		{
			if(m_CurrentScreen.ScreenType == screenType) { return; }
		}

		// A newer request cancels a transition still in progress, so only the latest screen opens.
		if(currentScreenOpenOperation != null)
		{
			StopCoroutine(currentScreenOpenOperation);
		}

		// Every requested type needs an entry in Screens, because the coroutine uses the result
		// without a null check.
		UICanvasScreen _CanvasToOpen = null;
		for(int i = 0; i < Screens.Length; i++)
		{
			UICanvasScreen _canvas = Screens[i];
			if(_canvas.ScreenType == screenType)
			{
				_CanvasToOpen = _canvas;
				break;
			}
		}
		handler.bCanHandleInput = false;
		currentScreenOpenOperation = StartCoroutine(DoOpenScreen(_CanvasToOpen));
	}

	IEnumerator DoOpenScreen(UICanvasScreen screenToOpen)
	{
		if(m_CurrentScreen != null)
		{
			yield return new WaitForSeconds(m_CurrentScreen.HideScreen());
			m_CurrentScreen.DoHide();
		}

		SwitchBackground(screenToOpen);
		handler.bCanHandleInput = true;

		screenToOpen.ShowScreen();
		m_CurrentScreen = screenToOpen;
		currentScreenOpenOperation = null;
	}

	void SwitchBackground(UICanvasScreen screen)
	{
		switch(screen.ScreenType)
		{
		case UIScreens.Controls:
		case UIScreens.Cutscene:
		{
			SwitchGameobjectToState(gNonFilledBackground, true);
			SwitchGameobjectToState(gFilledBackground, false);
			break;
		}
		case UIScreens.LevelSelection:
		{
			SwitchGameobjectToState(gNonFilledBackground, false);
			SwitchGameobjectToState(gFilledBackground, false);
			// Needs at least two filled backgrounds and one non-filled background; only these two
			// stay active.
			gFilledBackground[1].SetActive(true);
			gNonFilledBackground[0].SetActive(true);
			break;
		}
		default:
		{
			SwitchGameobjectToState(gNonFilledBackground, false);
			SwitchGameobjectToState(gFilledBackground, true);
			break;
		}
		}
	}

	void SwitchGameobjectToState(GameObject[] gObjs, bool bIsActive)
	{
		foreach(GameObject _obj in gObjs)
		{
			_obj.SetActive(bIsActive);
		}
	}

	Camera previousCam;
	void Update()
	{
		// Rebuilds the label only when Camera.current changes to a non-null camera.
		if(previousCam != Camera.current && Camera.current != null)
		{
			previousCam = Camera.current;
			camFeedText.text = LanguagesDatabase.GetLanguageValue("UI_CAM_FEED") + " - " + GetCamFeedText();
		}
	}

	private string GetCamFeedText()
	{
		// Seeding from the camera hash gives each camera a repeatable code, and the previous seed
		// is restored afterwards so other random use is undisturbed. The result has eight
		// characters with slashes at positions 2 and 5, e.g. ab/cd/ef.
		int _iPrevSeed = UnityEngine.Random.seed;
		UnityEngine.Random.seed = Mathf.Abs(Camera.current.GetHashCode());
		char[] _cPool = "abcdefghijklmnopqrstuvwxyz1234567890".ToCharArray();
		char[] _cResult = new char[8];
		for(int i = 0; i < 8; i++)
		{
			if(i == 2 || i == 5)
			{
				_cResult[i] = '/';
			}
			else
			{
				_cResult[i] = _cPool[UnityEngine.Random.Range(0, _cPool.Length)];
			}
		}

		UnityEngine.Random.seed = _iPrevSeed;

		return new string(_cResult);
	}
}
