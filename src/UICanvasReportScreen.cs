/*
 * Report form for the current map: a report-type slider plus free text entered through the shared
 * text-input dialog. OnReportButtonPressed passes UpdateReport as the callback, which stores the
 * full text and shows a 15-character preview. SendReport submits the type code and text, restores
 * the earlier selection and hides the form.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UICanvasReportScreen : MonoBehaviour 
{
	public UIEditorSlider typeSlider;
	public Text txtReport;	
	
	private string sReport;
	
	private GameObject gPreviouslySelected;
	public GameObject gInitialSelection;
	
	public GameController controller;
	
	void OnEnable()
	{
		sReport = string.Empty;
		txtReport.text = LanguagesDatabase.GetLanguageValue("UI_INPUT_REPORT");
		typeSlider.SetIndexFromName("UI_REPORT_TYPE_MATURE_VIOLENCE");
		// The selection that was current when the form opened is restored on both send and hide.
		gPreviouslySelected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(gInitialSelection);
	}
	
	public void OnReportButtonPressed()
	{
		Messenger<TextInputDelegate, string>.Broadcast( UIEvents.UI_INPUT_TEXT, new TextInputDelegate(UpdateReport), sReport);
	}
	
	private void UpdateReport(string sText)
	{
		sReport = sText;
		txtReport.text = StringExt.Truncate(sText,15);
	}
	
	public void SendReport()
	{
		// The slider offset becomes a 1-based type code, except that offset 16 (code 17) is sent
		// as 99.
		int iOption = typeSlider.iOffset+1;
		if(iOption == 17)
		{
			iOption = 99;
		}
		Debug.Log("Reporting");
		CommunityManager.Instance.ReportLevel(controller.currentMapObject, iOption, sReport);
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(gPreviouslySelected);
		gameObject.SetActive (false);
	}
	
	public void HideReport()
	{
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(gPreviouslySelected);
		gameObject.SetActive (false);
	}
}
