/*
 * Cutscene overlay where holding contextAction fills a skip ring and ends the cutscene once the
 * ring is full; releasing the button drains it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICanvasCutscene : UICanvasScreen
{
	public CanvasGroup skipGroup;
	public Image skipImage;

	private bool bSkipped;

	private CutsceneController m_controller;

	protected override void SetupCommonButtons()
	{
		bSkipped = false;
		base.SetupCommonButtons();

		SetupHints(LanguagesDatabase.GetLanguageValue("UI_CUTSCENE_SKIP"), string.Empty, UICanvasIcons.Instance.GetSprite("contextAction"), null);
	}

	public void Setup(CutsceneController controller)
	{
		m_controller = controller;
	}

	void Update()
	{
		if(cInput.GetButton("contextAction"))
		{
			skipGroup.alpha += Time.deltaTime * 2;
			// Fill rises one unit per second, so about a second of holding skips. The check runs
			// before the increase, so EndCutscene fires on the next held frame, and bSkipped
			// limits it to once per showing.
			if(skipImage.fillAmount >= 1 && !bSkipped)
			{
				bSkipped = true;
				m_controller.EndCutscene();
			}
			skipImage.fillAmount += Time.deltaTime;
		}
		else
		{
			skipGroup.alpha = Mathf.Clamp(skipGroup.alpha - Time.deltaTime * 3, 0, 1);
			skipImage.fillAmount = Mathf.Clamp(skipImage.fillAmount - Time.deltaTime * 2, 0, 1);
		}
	}
}
