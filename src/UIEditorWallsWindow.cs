/*
 * Sets the level's wall colour from hue, saturation and brightness sliders and applies it at once
 * to every object tagged Wall.
 */
using UnityEngine;

public class UIEditorWallsWindow : UIEditorWindow 
{
    private HSBColor hsbColor;
    public Material  wallMaterial;

    public Color   color;

    public UICanvasVariableSlider hSlider;
    public UICanvasVariableSlider sSlider;
    public UICanvasVariableSlider bSlider;

    protected override void OnEnable()
    {
        wallMaterial.color = Color.gray;
        UpdateColor();

        base.OnEnable();
    }

    public void OnSliderChangeB(float fValue)
    {
        // Brightness and saturation sliders run 0 to 100 and hue 0 to 360; each is scaled to the 0
        // to 1 range HSBColor uses, so hue 180 becomes 0.5.
        hsbColor.b = fValue / 100;
        UpdateColor();
    }

    public void OnSliderChangeH(float fValue)
    {
        hsbColor.h = fValue / 360;
        UpdateColor();
    }
    public void OnSliderChangeS(float fValue)
    {
        hsbColor.s = fValue / 100;
        UpdateColor();
    }

    public void SetInitialValues(MapObject mapData)
    {
        Debug.Log("Set Floor");

        hsbColor = HSBColor.FromColor(mapData.LevelWallColour);
        // Scales the stored colour back to slider ranges.
        hSlider.SetInitalValue(hsbColor.h * 360);
        sSlider.SetInitalValue(hsbColor.s * 100);
        bSlider.SetInitalValue(hsbColor.b * 100);
    }

    void UpdateColor()
    {
        wallMaterial.color = color = hsbColor.ToColor();

        GameObject[] gWalls = GameObject.FindGameObjectsWithTag("Wall");

        foreach (GameObject g in gWalls)
        {
            if (g != null)
            {
                // Walls with a height scale of 2 or more get 0.05 added to every channel, alpha
                // included, so they are drawn slightly lighter.
                if (g.transform.localScale.y < 2)
                {
                    g.GetComponent<Renderer>().material.color = wallMaterial.color;
                }
                else
                {
                    g.GetComponent<Renderer>().material.color = wallMaterial.color + new Color(0.05f, 0.05f, 0.05f, 0.05f);
                }
            }
        }

        // Lets subclasses react after the colour is applied.
        UpdatedValues();
    }
}
