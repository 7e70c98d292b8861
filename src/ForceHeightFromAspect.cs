/*
 * Every frame, even in edit mode, writes the rect's height plus five into the layout element's
 * minimum and preferred heights.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ForceHeightFromAspect : MonoBehaviour
{
    public RectTransform rect;
    public LayoutElement elm;

    private void Update () {
        if (rect == null || elm == null) return;
        elm.preferredHeight = elm.minHeight = rect.rect.height + 5;
    }
}
