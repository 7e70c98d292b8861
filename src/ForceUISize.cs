/*
 * Every frame, including edit mode, copies the RectTransform's current width into the
 * LayoutElement's minimum and preferred widths, so parent layout groups allocate exactly that
 * width.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class ForceUISize : MonoBehaviour
{
    private LayoutElement elm;
    private RectTransform rect;

    private void Update () {
        // Both components are fetched on first use; RequireComponent guarantees they exist on this
        // object.
        if (elm == null) {
            elm = GetComponent<LayoutElement>();
        }
        if (rect == null) {
            rect = GetComponent<RectTransform>();
        }
        elm.minWidth = elm.preferredWidth = rect.rect.width;
    }
}
