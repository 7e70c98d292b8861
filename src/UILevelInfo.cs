/*
 * Fills the level detail panel for a chosen map and fades it in or out. Setup takes the map and,
 * optionally, the list button that chose it, so the play button's left key can lead back to that
 * button.
 */
using UnityEngine;

public class UILevelInfo : MonoBehaviour {
    public UILabel uiTitle;
    public UILabel uiCreatorName;
    public UILabel uiParTime;
    public UILabel uiDescription;
    public GameObject infoPanel;
    public GameObject imagePanel;
    public UISprite image;
    public UILevelLoadButton loadBtn;
    public string[] validNames;
    public void Setup(MapObject map, UILevelSelectButton source = null) {
        // While the ownership check holds, fixed creator and description text replace the map's
        // own.
        if(ProgressionManager.DoesGisborneHaveOwnership()) {
            uiCreatorName.text = "Guy Gisborne";
            uiDescription.text = "I'm coming to get you, Locksley\n\nI Will find you";
        }
        else {
            uiCreatorName.text = map.MapCreator;
            // A description containing "####" is treated as a key and looked up in
            // LanguagesDatabase. Any other description is shown as written.
            uiDescription.text = map.MapDescription.Contains("####") ? LanguagesDatabase.GetLanguageValue(map.MapDescription) : map.MapDescription;
        }

        UIButtonKeys play = GameObject.Find("btnPlay").GetComponent<UIButtonKeys>();

        if(source != null) {
            play.selectOnLeft = source.gameObject.GetComponent<UIButtonKeys>();
        }

        // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
        // validNames.Length - 1.
        image.spriteName = validNames[Random.Range(0, validNames.Length)];

        uiTitle.text = UILevelSelectButton.DisplayName(map);
        loadBtn.map = map;

        // A par time of zero or less shows no par label.
        if(map.MapParCompletionTime > 0) {
            uiParTime.text = "PAR " + map.MapParCompletionTime;
        }
        else {
            uiParTime.text = string.Empty;
        }

        Show();
    }

    public void Hide() {
        TweenAlpha.Begin(infoPanel, 0.15f, 0);
        TweenAlpha.Begin(imagePanel, 0.15f, 0);
    }

    public void Show() {
        TweenAlpha.Begin(infoPanel, 0.15f, 1);
        TweenAlpha.Begin(imagePanel, 0.15f, 1);
    }
}
