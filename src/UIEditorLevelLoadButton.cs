/*
 * One row in the level list: it shows a map's name and passes its load and delete actions, with
 * itself and the map, to the owning load window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEditorLevelLoadButton : MonoBehaviour {

	public Text label;
	public Text txtOverwrite;
	private MapObject m_localMap;
	private UIEditorLoadWindow m_controller;

	public Button leftButton;
	public Button rightButton;

	private bool bOverwriteMode;

	public void Setup(MapObject map, UIEditorLoadWindow controller, bool bOverwrite) {
		bOverwriteMode = bOverwrite;
		m_localMap = map;
		label.text = map.MapName;
		// The second button reads delete in load mode and overwrite in overwrite mode.
		txtOverwrite.text = !bOverwrite ? LanguagesDatabase.GetLanguageValue("UI_OPTION_DELETE") : LanguagesDatabase.GetLanguageValue("UI_EDITOR_OVERWRITE");
		m_controller = controller;
	}

	public void OnClick() {
		m_controller.LoadLevel(this, m_localMap);
	}

	public void Delete() {
		m_controller.DeleteLevel(this, m_localMap);
	}
}
