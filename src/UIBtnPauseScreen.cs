/*
 * Handlers for the in-game pause menu: resume, restart, checkpoint restart and exit go out through
 * UIEventTriggers, and a report button is offered.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBtnPauseScreen : MonoBehaviour
{
    public UICanvasInGameScreen screen;
    public GameController controller;
    public GameObject gBtnReport;
    public GameObject gReportScreen;

    public void Setup()
    {
        // The report button is shown only when the current map is a downloaded community file.
        gBtnReport.SetActive(controller.mapData.IsDownloadedCommunityFile);
    }

    public void ReportLevel()
    {
        Debug.Log("SHOW REPORT UI");
        gReportScreen.SetActive(true);
    }

	public void Resume()
	{
		UIEventTriggers.InGameHidePause();
	}

	public void Restart()
	{
		UIEventTriggers.InGameRestart();
	}

	public void RestartCheckpoint()
	{
		UIEventTriggers.InGameRestartCheckpoint();
	}

	public void Exit()
	{
        // The pause overlay is hidden before the exit event is raised.
        screen.HidePause();
		UIEventTriggers.InGameExitToLevelSelect();
	}

}
