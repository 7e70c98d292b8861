/*
 * Shows one guard's state on the HUD as a sprite and colour, a radial timer fill and a full or
 * dimmed opacity, and places itself on the canvas from normalized coordinates. SetState clears the
 * timer whenever it is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICanvasGuardMarker : MonoBehaviour {
    public CanvasGroup group;
    public Image backgroundIcon;
    public Image timerIcon;
    RectTransform CanvasRect;
    RectTransform rectTransform;

    public Sprite normalSprite;
    public Sprite filledSprite;

    public Color normalColor;
    public Color alertColor;
    public Color attackingColor;
    public Color unconciousColor;

    void OnEnable() {
        rectTransform = GetComponent<RectTransform>();
    }

    public void SetActivationState(bool isActive) {
        // Inactive markers stay visible at 30 percent opacity rather than hiding.
        group.alpha = isActive ? 1f : 0.3f;
    }

    public void SetTimerIconAmount(float fAmount) {
        timerIcon.fillAmount = fAmount;
    }
    /// <summary>
    /// States 1 to 4 all use the filled sprite; suspicious differs from normal only by sprite,
    /// since both use normalColor. Values outside 0 to 4 leave sprite and colour unchanged, but the
    /// timer is still cleared.
    /// </summary>
    public void SetState(int iState) {

        SetTimerIconAmount(0f);

        switch (iState) {

            case 0: //normal
                backgroundIcon.sprite = normalSprite;
                backgroundIcon.color = normalColor;
                break;
            case 1: //attacking
                backgroundIcon.sprite = filledSprite;
                backgroundIcon.color = attackingColor;
                break;
            case 2: //unconcious
                backgroundIcon.sprite = filledSprite;
                backgroundIcon.color = unconciousColor;
                break;
            case 3: //react
                backgroundIcon.sprite = filledSprite;
                backgroundIcon.color = alertColor;
                break;
            case 4: //suspicious
                backgroundIcon.sprite = filledSprite;
                backgroundIcon.color = normalColor;
                break;

        }
    }

    /// <summary>
    /// x and y are fractions of the canvas size, so (0.5, 0.5) gives (0, 0) and (0, 0) gives minus
    /// half the canvas size. The canvas is found by name once and cached; rectTransform is only set
    /// in OnEnable.
    /// </summary>
    public void SetPosition(float x, float y) {
        if (CanvasRect == null) {
            CanvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
        }
       
        Vector2 WorldObject_ScreenPosition = new Vector2((( x  * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)),
                                                         ((y   * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f)));

        //now you can set the position of the ui element
        rectTransform.anchoredPosition = WorldObject_ScreenPosition;
    }

}
