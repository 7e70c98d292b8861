/*
 * Sets a button label to localized text and stretches its background and border sprites to fit.
 * Child sprites and the label are looked up by name only when they were not assigned beforehand.
 * ChangeLanguage looks up the text and then sizes the button from it, while a group layout can
 * pass one shared width to SetWidth instead.
 */
using UnityEngine;

public class UILanguageAndResizer : MonoBehaviour
{
    public string LanguageKey;
    public bool DontResize;

    public UISprite backgroundSprite;
    public UISprite borderSprite;
    public UILabel labelText;

    void Start()
    {
        if(backgroundSprite == null)
        {
            backgroundSprite = transform.FindChild("Background").GetComponent<UISprite>();
        }
        if (borderSprite == null)
        {
            borderSprite = transform.FindChild("border").GetComponent<UISprite>();
        }
        // The lookup tries "Label" first and then "label", so either capitalization of the child
        // works.
        if(labelText == null)
        {
            Transform labelTransform = transform.FindChild("Label");
            if (labelTransform != null)
            {
                labelText = labelTransform.GetComponent<UILabel>();
            }
            if (labelText == null)
            {
                labelText = transform.FindChild("label").GetComponent<UILabel>();
            }
        }
        ChangeLanguage();
    }

    public void ChangeLanguage()
    {
        string localizedValue = LanguagesDatabase.GetLanguageValue(LanguageKey);
        labelText.text = localizedValue;

        SetWidth();
    }

    public void SetWidth(float width = -1f)
    {
        if (DontResize)
            return;

        // -1 means no width was given, so one is estimated at 14.4 units per character; a
        // 10-character label gives 144.
        if (width == -1f)
        {
            width = labelText.text.Length * 14.4f;
        }
        Vector3 newScale = backgroundSprite.transform.localScale;
        // The width is scaled by the sprite's height over 26, so at a height of 26 a width of 144
        // gives an x scale of 144.
        newScale.x = width * (newScale.y / 26f);
        backgroundSprite.transform.localScale = newScale;
        // The border is given the exact scale of the background so the two stay the same size.
        borderSprite.transform.localScale = newScale;
    }
}
