/*
 * Lays out a group of resizable buttons when it starts, in one of two styles. Vertical gives every
 * button the same width, taken from the longest label text. Horizontal places the buttons left to
 * right from their background widths and puts optional arrows at both ends. Both styles read each
 * button's labelText and backgroundSprite, so these must already be set when this Start runs.
 */
using UnityEngine;

public class UILanguageLabelParent : MonoBehaviour
{
    public EResizeStyle ResizeStyle;
    public UILanguageAndResizer[] LabelsInGroup;

    public GameObject LeftArrow;
    public GameObject RightArrow;

    public float Spacing = 20f;

    void Start()
    {
        switch(ResizeStyle)
        {
            case EResizeStyle.Vertical:
                ResizeVertical();
                break;
            case EResizeStyle.Horizontal:
                ResizeHorizontal();
                break;
        }
    }

    void ResizeVertical()
    {
        int maxValue = 0;

        foreach (UILanguageAndResizer l in LabelsInGroup)
        {
            UILabel label = l.labelText;

            if (label.text.Length > maxValue)
            {
                maxValue = label.text.Length;
            }
        }

        // The longest length is held between 5 and 20 characters, so the shared width is always
        // between 72 and 288.
        if (maxValue < 5)
            maxValue = 5;
        if (maxValue > 20)
            maxValue = 20;


        foreach (UILanguageAndResizer l in LabelsInGroup)
        {
            l.SetWidth(14.4f * maxValue);
        }
    }

    void ResizeHorizontal()
    {
        if(LeftArrow != null && LabelsInGroup[0] != null)
        {
            Vector3 arrowPos = LeftArrow.transform.localPosition;
            // The left arrow goes 17 units left of the first background's left edge, which is
            // taken as its centre minus half its width.
            arrowPos.x = LabelsInGroup[0].transform.localPosition.x - 17f - (LabelsInGroup[0].backgroundSprite.transform.localScale.x / 2f);
            LeftArrow.transform.localPosition = arrowPos;
        }

        Vector3 pos;

        // Each button is placed from the one before it, so the loop runs in order from index 1.
        // With the previous button at x 0, a background 100 wide and Spacing 20, the next lands at
        // 120.
        for (int i = 1; i < LabelsInGroup.Length; i++)
        {
            float val;

            val = LabelsInGroup[i - 1].transform.localPosition.x;
            val += LabelsInGroup[i - 1].backgroundSprite.transform.localScale.x;
            val += Spacing; // spacing

            pos = LabelsInGroup[i].transform.localPosition;
            pos.x = val ;

            LabelsInGroup[i].transform.localPosition = pos;
        }

        if(RightArrow != null)
        {
            pos = LabelsInGroup[LabelsInGroup.Length - 1].transform.localPosition;
            // As in the loop above, the offset is the last button's background width, plus a fixed
            // 51 units.
            pos.x += LabelsInGroup[LabelsInGroup.Length - 1].backgroundSprite.transform.localScale.x;
            pos.x += 51f;
            RightArrow.transform.localPosition = pos;
        }
    }

    public enum EResizeStyle
    {
        Vertical,
        Horizontal
    }
}
