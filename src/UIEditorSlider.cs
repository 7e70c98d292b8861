/*
 * Provides a selectable control that cycles through a string list with a gamepad's horizontal axes
 * while it has focus. The label shows the current option, translated when bTranslate is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIEditorSlider : Selectable
{
    bool        bIsSelected;

    public Text txtTitle;
    public string[]    options;
    public int iOffset;

    public bool bTranslate = true;

    float _deadZone = 0.8f;
    float fTimeout = 0;

    bool bMovingRight = false;
    bool bAxisStable = false;

    public override void OnSelect(BaseEventData eventData) 
	{
		bIsSelected = true;
        base.OnSelect(eventData);
	}
	
	public override void OnDeselect(BaseEventData eventData) 
	{
		bIsSelected = false;
		base.OnDeselect(eventData);
	}

    public void Setup()
    {
        // Shows the raw option string whether or not bTranslate is set.
        txtTitle.text = options[iOffset];
    }

    public virtual void Move(int step)
    {
        iOffset += step;
        // Any step past either end jumps to the other end rather than wrapping by the step size:
        // from index 0, a step of -2 lands on the last option.
        if (iOffset < 0)
        {
            iOffset = options.Length - 1;
        }

        if (iOffset > options.Length - 1)
        {
            iOffset = 0;
        }
        if (bTranslate)
        {
            txtTitle.text = LanguagesDatabase.GetLanguageValue(options[iOffset]);
        }
        else
        {
            txtTitle.text = options[iOffset];
        }
    }

	public void SetIndexFromName(string sText)
	{
		for(int i = 0; i < options.Length; i++)
		{
			// The loop does not stop at a match, so with duplicate entries the last one wins; with
			// no match the index and label stay unchanged.
			if(options[i] == sText)
			{
				iOffset = i;
                if (bTranslate)
                {
                    txtTitle.text = LanguagesDatabase.GetLanguageValue(options[i]);
                }
                else
                {
                    txtTitle.text = options[iOffset];
                }
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!bIsSelected)
			return;

        if (cInput.GetAxis("HorizontalLook") < -_deadZone || cInput.GetAxis("DPadHoriz") < -_deadZone)
        {
			if(bMovingRight)
			{
				fTimeout = 0;
			}
			bMovingRight = false;
        }

		if(cInput.GetAxis("HorizontalLook") > _deadZone || cInput.GetAxis("DPadHoriz") > _deadZone)
		{
			if(bMovingRight == false)
			{
				fTimeout = 0;
			}
            bMovingRight = true;
        }

		if(cInput.GetAxis("HorizontalLook") < _deadZone && cInput.GetAxis("DPadHoriz") < _deadZone && cInput.GetAxis("HorizontalLook") > -_deadZone && cInput.GetAxis("DPadHoriz") > -_deadZone)
		{
			fTimeout = 0;
		}

        // The early return also skips updating bAxisStable below, so it stays false while the
        // timeout runs.
        if (fTimeout > Time.time)
        {
            return;
        }

		// A step fires only if both axes were inside the dead zone on the previous evaluated
		// frame. Holding the stick therefore moves one option per push, and the stick must return
		// to the centre before the next move.
		if(bAxisStable)
		{
	        if (cInput.GetAxis("HorizontalLook") < -_deadZone || cInput.GetAxis("DPadHoriz") < -_deadZone)
	        {
	            fTimeout = Time.time + 0.75f;
	            Move(-1);
	        }
	        else if (cInput.GetAxis("HorizontalLook") > _deadZone || cInput.GetAxis("DPadHoriz") > _deadZone)
	        {
	            fTimeout = Time.time + 0.75f;
	            Move(1);
	        }
		}

		bAxisStable = Mathf.Abs(cInput.GetAxis("HorizontalLook")) < _deadZone && Mathf.Abs(cInput.GetAxis("DPadHoriz")) < _deadZone;
	}
}
