/*
 * Draws a translucent title-safe guide over the camera view. A red band covers the outer 5% of
 * width and height on every edge, and a yellow band covers the next 5% inward. A single white
 * pixel texture, created on the first OnGUI call, is stretched over each strip and tinted by
 * GUI.color.
 */
using UnityEngine;
 
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class TitleSafeAreaDisplay : MonoBehaviour {
    private Texture2D _blank;
    public float alpha = 0.15f;
 
    void OnDestroy()
    {
        // HideAndDontSave keeps the texture out of the scene and out of unloading, so it has to be
        // destroyed here by hand.
        if (_blank) {
            DestroyImmediate(_blank);
            _blank = null;
        }
    }
 
    void OnGUI() {
        if (!_blank) {
            _blank = new Texture2D(1, 1);
            _blank.SetPixel(0, 0, Color.white);
            _blank.Apply();
            _blank.hideFlags = HideFlags.HideAndDontSave;
        }
        float w = GetComponent<Camera>().pixelWidth;
        float h = GetComponent<Camera>().pixelHeight;
 
        //5% Title Safe Area
        float boundcut = w * 0.05f;
        // For a 1920x1080 camera, boundcut is 96 and innercut is 54. The red top and bottom strips
        // then span the full width and are 54 pixels high.
        float innercut = h * 0.05f;
        GUI.color = new Color(1, 0, 0, alpha);
        GUI.DrawTexture(new Rect(0, 0, w, innercut), _blank, ScaleMode.StretchToFill, true);
        GUI.DrawTexture(new Rect(0, h - innercut, w, innercut), _blank, ScaleMode.StretchToFill, true);
        // The side strips start below the top strip and are h - 2*innercut tall, so the corners
        // are not covered twice.
        GUI.DrawTexture(new Rect(0, innercut , boundcut, h - innercut * 2), _blank, ScaleMode.StretchToFill, true);
        GUI.DrawTexture(new Rect(w - boundcut, innercut, boundcut, h - innercut * 2), _blank, ScaleMode.StretchToFill, true);
       
       
        //10% Title Safe Area
        GUI.color = new Color(1, 1, 0, alpha);
        GUI.DrawTexture(new Rect(boundcut, innercut, w - boundcut * 2, innercut), _blank, ScaleMode.StretchToFill, true);
        GUI.DrawTexture(new Rect(boundcut, h - innercut * 2, w - boundcut * 2, innercut), _blank, ScaleMode.StretchToFill, true);
        GUI.DrawTexture(new Rect(boundcut, innercut * 2, boundcut, h - innercut *4), _blank, ScaleMode.StretchToFill, true);
        GUI.DrawTexture(new Rect(w - boundcut *2 , innercut*2, boundcut, h - innercut *4), _blank, ScaleMode.StretchToFill, true);
    }
}
