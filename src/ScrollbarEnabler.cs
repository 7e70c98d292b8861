/*
 * Shows the scrollbar only when the content is taller than its container. The height comparison
 * runs when this object's rect dimensions change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollbarEnabler : UIBehaviour
{
    [SerializeField] private Scrollbar scrollbar;
    [SerializeField] private RectTransform container;
    [SerializeField] private RectTransform content;
    private bool enableScrollbar;

    private void Update () {
        // Update applies the stored result, calling SetActive only when it differs.
        if (enableScrollbar != scrollbar.gameObject.activeSelf) {
            scrollbar.gameObject.SetActive(enableScrollbar);
        }
    }

    protected override void OnRectTransformDimensionsChange () {
        enableScrollbar = container.rect.height < content.rect.height;
        base.OnRectTransformDimensionsChange();
    }
}
