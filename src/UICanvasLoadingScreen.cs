/*
 * Loading-screen label. While a cutscene plays, it shows the localized loading text and subscribes
 * to OnCutsceneEnded to swap in that map's name; otherwise it shows the current map's name. Names
 * containing "####" are treated as localization keys.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICanvasLoadingScreen : UICanvasScreen
{
	public Text text;
	
	public GameController controller;
	
	private void OnEnable()
	{
		if(ProgressionManager.IsPlayingCutscene)
		{
			ProgressionManager.OnCutsceneEnded += SetText;
			text.text = LanguagesDatabase.GetLanguageValue ("UI_LOADING");
		}
		else if (controller.currentMapObject.MapName.Contains("####"))
        {
			text.text = LanguagesDatabase.GetLanguageValue (controller.currentMapObject.MapName);
		}
        else
		{
			text.text = controller.currentMapObject.MapName;
		}
	}
	
	private void OnDisable()
	{
		ProgressionManager.OnCutsceneEnded -= SetText;
	}
	
	protected override void SetupCommonButtons ()
	{
		base.SetupCommonButtons ();
		SetupHints(string.Empty, string.Empty, null, null);
	}
	
	private void SetText(MapObject obj)
	{
		// The handler unsubscribes itself so it runs once; OnDisable also removes it if the screen
		// closes first.
		ProgressionManager.OnCutsceneEnded -= SetText;
		text.text = obj.MapName;
	}
}
