using UnityEngine;

public class UIEditorLanguageSlider : UIEditorSlider {

	public override void Move (int step)
	{
		base.Move (step);
		PlaySound("sfx_hud_select");
		LanguagesDatabase.SetActiveLanguage(options[iOffset]);

	}
	//plays a sound only while editor menu is open, not during game
	private void PlaySound(string sSound){
		if(!this.gameObject.activeSelf){ return; }
		AudioController.Play(sSound);
	}
}
