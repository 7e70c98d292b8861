/*
 * Builds and serves localized subtitle timelines for voiced dialogue, and shows single subtitles
 * on one of two scene displays. Construction fills a dictionary that maps each dialogue key to an
 * ordered list of SubtitleData. Each line's text is looked up through LanguagesDatabase at that
 * moment, and then the gameplay and cutscene displays are fetched from the scene's GameController.
 * Callers fetch one timeline per key, or join several keys listed in a DialogueSetup into one
 * list. Gameplay voice clips become a one-off subtitle whose speaker comes from the clip name, a
 * character index and the static active player name. Every display request goes through
 * DisplaySubtitle, which honours the player's subtitle setting, and Rebuild repeats the load so
 * all text is looked up again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// A plain class rather than a component, so it is created with new and receives no Unity
/// callbacks. Other code reaches it through the static Instance field.
/// </summary>
public class SubtitleManager
{
	/// <summary>
	/// Assigned in the constructor, so it always points at the most recently constructed manager.
	/// An earlier instance stays reachable only through references held elsewhere.
	/// </summary>
	public static SubtitleManager Instance;
	/// <summary>
	/// Maps a dialogue key to its timeline. Each list is in playback order; SubtitleData's fourth
	/// constructor argument is used as a display duration and its fifth as a start offset, both in
	/// seconds. Each LoadSubtitles call replaces the whole dictionary rather than editing it.
	/// </summary>
	private Dictionary<string, List<SubtitleData>> _subtitles;

	// Display used for gameplay subtitles
	public UISubtitleDisplay _subtitleObject;
	// Second Display used for cutscenes
	public UISubtitleDisplay _cutsceneObject;

	//Currently active player name
	private static string _activePlayerName;
	/// <summary>
	/// Static, so every instance shares one value, and Rebuild does not reset it.
	/// DisplayGameplaySubtitle reads the backing field when a clip resolves to Locksley, so the
	/// subtitle names the character currently chosen instead.
	/// </summary>
	public static string ActivePlayerName {
		get { return SubtitleManager._activePlayerName; }
		set { SubtitleManager._activePlayerName = value; }
	}

	/// <summary>
	/// The steps run in a set order: the table is loaded first, then Instance is published, then
	/// both displays are fetched. The lookup requires a scene object named "gameController" that
	/// carries a GameController component, and that object is searched for once per display.
	/// </summary>
	public SubtitleManager ()
	{
		// Runs before Instance is assigned, so the table is complete by the time other code can
		// reach this manager through Instance.
		this.LoadSubtitles ();
		Instance = this;
        // Both display references come from fields on the GameController; the manager holds no
        // displays of its own and only toggles and configures these two.
        _subtitleObject = GameObject.Find("gameController").GetComponent<GameController>().subtitleDisplay;
        _cutsceneObject = GameObject.Find("gameController").GetComponent<GameController>().cutsceneDisplay;
		// Only the gameplay display is hidden at start. The cutscene display keeps its scene state
		// until HideCutsceneSubtitles or DisplaySubtitle changes it.
		_subtitleObject.gameObject.SetActive (false);
	}

	/// <summary>
	/// Builds a fresh table from hard-coded data. Each block creates a list, appends entries in
	/// playback order, and registers the list under "VO_FULL_STORYDIALOGUE" followed by the block
	/// number. Text is fetched while building, so the stored strings match the language active at
	/// load time and stay that way until Rebuild runs.
	/// </summary>
	private void LoadSubtitles(){
		// Logged on every call, including each Rebuild, so the console shows how often the table
		// is rebuilt.
		Debug.Log ("LOADING SUBTITLES");

		/*************************** AId 0 **************************/

		List<SubtitleData> subtitlesList0 = new List<SubtitleData> ();
		// Creating a new dictionary here, rather than reusing the old one, is what lets Rebuild
		// call this method again. Dictionary.Add throws ArgumentException for a key that is
		// already present, so keeping the old table would fail on the first Add. Because every
		// block also builds new lists, lists already handed to callers keep their old entries.
		this._subtitles = new Dictionary<string, List<SubtitleData>> ();

		// Block 0 registers an empty list. GetSubtitlesForDialogue therefore returns an empty
		// list, not null, for this key and logs no error, and a chain that includes this key gains
		// no entries.
		this._subtitles.Add ("VO_FULL_STORYDIALOGUE0", subtitlesList0);

		/*************************** AId 1 **************************/

		List<SubtitleData> subtitlesList1 = new List<SubtitleData> ();

        // The first and third arguments carry the same speaker string here, whereas
        // DisplayGameplaySubtitle passes a localized name first and a character identifier third.
        // Each start continues from the previous line's end: 1.2 + 7.1 = 8.3 is the next entry's
        // start, and 8.3 + 7.0 = 15.3 the one after.
        subtitlesList1.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_2_0"), "Alan", 7.1f, 1.2f));
        subtitlesList1.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_2_1"), "Alan", 7.0f, 8.3f));
        // Short lines are timed the same way: 15.3 + 1.6 = 16.9, which is where Alan's next line
        // begins.
        subtitlesList1.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_2_2"), "Locksley", 1.6f, 15.3f));
        subtitlesList1.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_2_3"), "Alan", 3.3f, 16.9f));
        subtitlesList1.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_2_4"), "Locksley", 1.7f, 20.2f));
        // At 12.0 seconds this is the longest line in block 1; it ends at 21.9 + 12.0 = 33.9,
        // where the next entry starts.
        subtitlesList1.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_2_5"), "Alan", 12.0f, 21.9f));
        subtitlesList1.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_2_6"), "Alan", 3.1f, 33.9f));
        subtitlesList1.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_2_7"), "Locksley", 4.7f, 37.0f));
        subtitlesList1.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_2_8"), "Alan", 2.8f, 41.7f));
        subtitlesList1.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_2_9"), "Locksley", 1.0f, 44.5f));
        subtitlesList1.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_2_10"), "Alan", 8.1f, 45.5f));
        subtitlesList1.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_2_11"), "Alan", 4.2f, 53.6f));
        subtitlesList1.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_2_12"), "Locksley", 4.0f, 57.8f));
        subtitlesList1.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_2_13"), "Alan", 1.6f, 61.8f));
        subtitlesList1.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_2_14"), "Locksley", 1.8f, 63.4f));
        subtitlesList1.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_2_15"), "Alan", 5.5f, 65.2f));
        subtitlesList1.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_2_16"), "Locksley", 2.5f, 70.7f));
        subtitlesList1.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_2_17"), "Alan", 12.9f, 73.2f));
        // Block 1 ends at 86.1 + 2.6 = 88.7 seconds. Every entry in this block starts exactly
        // where the previous one ends.
        subtitlesList1.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_2_18"), "Locksley", 2.6f, 86.1f));

        // The dictionary keeps a reference to the list, so filling the list before or after this
        // Add gives the same stored data. Each key, however, may be added only once per table.
        this._subtitles.Add ("VO_FULL_STORYDIALOGUE1", subtitlesList1);

		/*************************** AId 2 **************************/

		List<SubtitleData>  subtitlesList2 = new List<SubtitleData> ();

        // Block 2 begins at 0.7 rather than 0, so its first line appears shortly after playback
        // starts; 0.7 + 6.6 = 7.3 is the second start.
        subtitlesList2.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_3_0"), "Alan", 6.6f, 0.7f));
        subtitlesList2.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_3_1"), "Locksley", 1.7f, 7.3f));
        // A 10.6 second line from 9.0 to 19.6, where the next Locksley line begins.
        subtitlesList2.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_3_2"), "Alan", 10.6f, 9.0f));
        subtitlesList2.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_3_3"), "Locksley", 3.0f, 19.6f));
        subtitlesList2.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_3_4"), "Alan", 1.1f, 22.6f));
        subtitlesList2.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_3_5"), "Locksley", 4.1f, 23.7f));
        subtitlesList2.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_3_6"), "Alan", 8.6f, 27.8f));
        // Two consecutive Alan lines split at 36.4, which is 27.8 + 8.6.
        subtitlesList2.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_3_7"), "Alan", 8.0f, 36.4f));
        subtitlesList2.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_3_8"), "Locksley", 3.0f, 44.4f));
        subtitlesList2.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_3_9"), "Alan", 6.3f, 47.4f));
        subtitlesList2.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_3_10"), "Locksley", 1.9f, 53.7f));
        subtitlesList2.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_3_11"), "Alan", 2.0f, 55.6f));
        subtitlesList2.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_3_12"), "Locksley", 1.6f, 57.6f));
        subtitlesList2.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_3_13"), "Alan", 9.5f, 59.2f));
        subtitlesList2.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_3_14"), "Alan", 7.8f, 68.7f));
        subtitlesList2.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_3_15"), "Locksley", 3.3f, 76.5f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE2", subtitlesList2);

		/*************************** AId 3 **************************/

		List<SubtitleData>  subtitlesList3 = new List<SubtitleData> ();

        // Block 3 reads keys with the prefix UI_4, one above its block number. That pairing holds
        // for blocks 1 to 9 and shifts from block 10 onward. The first entry starts at 0.6, and
        // 0.6 + 3.9 = 4.5.
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_0"), "Alan", 3.9f, 0.6f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_1"), "Locksley", 1.1f, 4.5f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_2"), "Alan", 2.5f, 5.6f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_3"), "Locksley", 1.6f, 8.1f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_4"), "Alan", 6.5f, 9.7f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_5"), "Locksley", 3.9f, 16.2f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_6"), "Alan", 2.9f, 20.1f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_7"), "Locksley", 2.7f, 23.0f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_8"), "Alan", 6.3f, 25.7f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_9"), "Locksley", 4.8f, 32.0f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_10"), "Alan", 2.0f, 36.8f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_11"), "Locksley", 8.6f, 38.8f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_12"), "Alan", 3.6f, 47.4f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_13"), "Locksley", 8.0f, 51.0f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_14"), "Alan", 5.7f, 59.0f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_15"), "Locksley", 5.3f, 64.7f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_16"), "Alan", 6.8f, 70.0f));
        // Two consecutive Locksley lines split at 76.8 + 11.5 = 88.3.
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_17"), "Locksley", 11.5f, 76.8f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_18"), "Locksley", 3.3f, 88.3f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_19"), "Alan", 7.2f, 91.6f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_20"), "Locksley", 2.5f, 98.8f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_21"), "Alan", 1.5f, 101.3f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_22"), "Locksley", 11.8f, 102.8f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_23"), "Alan", 3.5f, 114.6f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_24"), "Locksley", 7.5f, 118.1f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_25"), "Alan", 4.3f, 125.6f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_26"), "Locksley", 3.7f, 129.9f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_27"), "Alan", 7.5f, 133.6f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_28"), "Locksley", 4.8f, 141.1f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_29"), "Alan", 1.4f, 145.9f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_30"), "Locksley", 1.8f, 147.3f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_31"), "Alan", 7.6f, 149.1f));
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_32"), "Locksley", 7.2f, 156.7f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_33"), "Alan", 12.8f, 163.9f));
        subtitlesList3.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_4_34"), "Alan", 2.2f, 176.7f));
        // Block 3 holds the most entries of any block, 36 in all (UI_4_0 to UI_4_35), and ends at
        // 178.9 + 4.6 = 183.5 seconds.
        subtitlesList3.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_4_35"), "Locksley", 4.6f, 178.9f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE3", subtitlesList3);

		/*************************** AId 4 **************************/

		List<SubtitleData>  subtitlesList4 = new List<SubtitleData> ();

        // Block 4 has a single speaker and starts at 0.0. Each start equals the previous start
        // plus its duration, for example 3.2 + 10.5 = 13.7 and 13.7 + 9.6 = 23.3.
        subtitlesList4.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_5_0"), "Locksley", 3.2f, 0.0f));
        subtitlesList4.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_5_1"), "Locksley", 10.5f, 3.2f));
        subtitlesList4.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_5_2"), "Locksley", 9.6f, 13.7f));
        subtitlesList4.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_5_3"), "Locksley", 9.1f, 23.3f));
        subtitlesList4.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_5_4"), "Locksley", 5.4f, 32.4f));
        subtitlesList4.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_5_5"), "Locksley", 11.0f, 37.8f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE4", subtitlesList4);

		/*************************** AId 5 **************************/

		List<SubtitleData>  subtitlesList5 = new List<SubtitleData> ();

        // Block 5 starts at 0.3; 0.3 + 4.5 = 4.8 is where the next line begins.
        subtitlesList5.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_6_0"), "Alan", 4.5f, 0.3f));
        subtitlesList5.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_6_1"), "Locksley", 3.0f, 4.8f));
        subtitlesList5.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_6_2"), "Locksley", 1.5f, 7.8f));
        subtitlesList5.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_6_3"), "Alan", 1.2f, 9.3f));
        // A 0.6 second line, shown from 10.5 to 11.1.
        subtitlesList5.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_6_4"), "Locksley", 0.6f, 10.5f));
        subtitlesList5.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_6_5"), "Alan", 9.8f, 11.1f));
        subtitlesList5.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_6_6"), "Locksley", 1.0f, 20.9f));
        subtitlesList5.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_6_7"), "Alan", 2.3f, 21.9f));
        subtitlesList5.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_6_8"), "Locksley", 8.2f, 24.2f));
        subtitlesList5.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_6_9"), "Alan", 4.6f, 32.4f));
        subtitlesList5.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_6_10"), "Locksley", 1.0f, 37.0f));
        subtitlesList5.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_6_11"), "Alan", 2.5f, 38.0f));
        subtitlesList5.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_6_12"), "Locksley", 8.9f, 40.5f));
        subtitlesList5.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_6_13"), "Alan", 9.6f, 49.4f));
        subtitlesList5.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_6_14"), "Locksley", 11.1f, 59.0f));
        subtitlesList5.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_6_15"), "Alan", 1.6f, 70.1f));
        subtitlesList5.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_6_16"), "Locksley", 9.3f, 71.7f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE5", subtitlesList5);

		/*************************** AId 6 **************************/

		List<SubtitleData>  subtitlesList6 = new List<SubtitleData> ();

        // Block 6 brings in Gisborne, whose six lines run back to back from 9.9 (9.9 + 14.6 = 24.5
        // for the second) until Locksley speaks at 89.9.
        subtitlesList6.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_7_0"), "Alan", 9.8f, 0.1f));
        subtitlesList6.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_7_1"), "Gisborne", 14.6f, 9.9f));
        subtitlesList6.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_7_2"), "Gisborne", 13.8f, 24.5f));
        subtitlesList6.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_7_3"), "Gisborne", 10.8f, 38.3f));
        subtitlesList6.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_7_4"), "Gisborne", 15.0f, 49.1f));
        subtitlesList6.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_7_5"), "Gisborne", 17.4f, 64.1f));
        subtitlesList6.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_7_6"), "Gisborne", 8.4f, 81.5f));
        // 81.5 + 8.4 = 89.9, the end of Gisborne's run.
        subtitlesList6.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_7_7"), "Locksley", 1.7f, 89.9f));
        subtitlesList6.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_7_8"), "Alan", 1.3f, 91.6f));
        subtitlesList6.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_7_9"), "Locksley", 6.6f, 92.9f));
        subtitlesList6.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_7_10"), "Alan", 7.4f, 99.5f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE6", subtitlesList6);

		/*************************** AId 7 **************************/

		List<SubtitleData>  subtitlesList7 = new List<SubtitleData> ();

        // Block 7 starts at 0.0 with a 1.3 second line, so the next entry starts at 1.3.
        subtitlesList7.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_8_0"), "Locksley", 1.3f, 0.0f));
        subtitlesList7.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_8_1"), "Alan", 7.3f, 1.3f));
        subtitlesList7.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_8_2"), "Alan", 6.5f, 8.6f));
        subtitlesList7.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_8_3"), "Alan", 4.7f, 15.1f));
        subtitlesList7.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_8_4"), "Locksley", 6.1f, 19.8f));
        subtitlesList7.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_8_5"), "Alan", 8.1f, 25.9f));
        subtitlesList7.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_8_6"), "Alan", 3.7f, 34.0f));
        subtitlesList7.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_8_7"), "Locksley", 1.8f, 37.7f));
        subtitlesList7.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_8_8"), "Alan", 1.4f, 39.5f));
        subtitlesList7.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_8_9"), "Locksley", 9.4f, 40.9f));
        subtitlesList7.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_8_10"), "Locksley", 3.0f, 50.3f));
        subtitlesList7.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_8_11"), "Alan", 2.2f, 53.3f));
        subtitlesList7.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_8_12"), "Locksley", 6.9f, 55.5f));
        subtitlesList7.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_8_13"), "Alan", 4.3f, 62.4f));
        subtitlesList7.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_8_14"), "Locksley", 5.9f, 66.7f));
        subtitlesList7.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_8_15"), "Alan", 10.8f, 72.6f));
        subtitlesList7.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_8_16"), "Locksley", 1.2f, 83.4f));
        subtitlesList7.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_8_17"), "Alan", 2.3f, 84.6f));
        subtitlesList7.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_8_18"), "Locksley", 2.4f, 86.9f));
        subtitlesList7.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_8_19"), "Alan", 5.8f, 89.3f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE7", subtitlesList7);

		/*************************** AId 8 **************************/

		List<SubtitleData>  subtitlesList8 = new List<SubtitleData> ();

        // Block 8 alternates three speakers; 0.6 + 2.1 = 2.7 is the second start.
        subtitlesList8.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_9_0"), "Gisborne", 2.1f, 0.6f));
        subtitlesList8.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_9_1"), "Locksley", 1.7f, 2.7f));
        subtitlesList8.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_9_2"), "Gisborne", 8.6f, 4.4f));
        subtitlesList8.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_9_3"), "Alan", 3.9f, 13.0f));
        subtitlesList8.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_9_4"), "Gisborne", 12.2f, 16.9f));
        subtitlesList8.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_9_5"), "Gisborne", 3.0f, 29.1f));
        subtitlesList8.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_9_6"), "Locksley", 1.3f, 32.1f));
        subtitlesList8.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_9_7"), "Gisborne", 11.6f, 33.4f));
        subtitlesList8.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_9_8"), "Gisborne", 5.2f, 45.0f));
        subtitlesList8.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_9_9"), "Locksley", 1.8f, 50.2f));
        subtitlesList8.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_9_10"), "Gisborne", 5.8f, 52.0f));
        subtitlesList8.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_9_11"), "Locksley", 1.6f, 57.8f));
        subtitlesList8.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_9_12"), "Gisborne", 2.9f, 59.4f));
        subtitlesList8.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_9_13"), "Locksley", 3.1f, 62.3f));
        subtitlesList8.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_9_14"), "Alan", 1.7f, 65.4f));
        subtitlesList8.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_9_15"), "Locksley", 7.8f, 67.1f));
        subtitlesList8.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_9_16"), "Locksley", 4.8f, 74.9f));
        subtitlesList8.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_9_17"), "Gisborne", 6.2f, 79.7f));
        subtitlesList8.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_9_18"), "Alan", 4.1f, 85.9f));
        subtitlesList8.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_9_19"), "Locksley", 4.5f, 90.0f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE8", subtitlesList8);

		/*************************** AId 9 **************************/

		List<SubtitleData>  subtitlesList9 = new List<SubtitleData> ();

        // Block 9 starts at 0.3; 0.3 + 2.4 = 2.7.
        subtitlesList9.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_10_0"), "Alan", 2.4f, 0.3f));
        subtitlesList9.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_10_1"), "Locksley", 0.9f, 2.7f));
        subtitlesList9.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_10_2"), "Alan", 2.2f, 3.6f));
        subtitlesList9.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_10_3"), "Locksley", 3.9f, 5.8f));
        subtitlesList9.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_10_4"), "Alan", 4.0f, 9.7f));
        subtitlesList9.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_10_5"), "Locksley", 2.5f, 13.7f));
        subtitlesList9.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_10_6"), "Alan", 5.8f, 16.2f));
        subtitlesList9.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_10_7"), "Locksley", 2.2f, 22.0f));
        subtitlesList9.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_10_8"), "Alan", 12.3f, 24.2f));
        // "Rapper" speaks ten consecutive lines here, the first starting at 24.2 + 12.3 = 36.5 and
        // the last ending at 98.1 + 2.1 = 100.2.
        subtitlesList9.Add(new SubtitleData("Rapper", LanguagesDatabase.GetLanguageValue("UI_10_9"), "Rapper", 2.8f, 36.5f));
        subtitlesList9.Add(new SubtitleData("Rapper", LanguagesDatabase.GetLanguageValue("UI_10_10"), "Rapper", 5.6f, 39.3f));
        subtitlesList9.Add(new SubtitleData("Rapper", LanguagesDatabase.GetLanguageValue("UI_10_11"), "Rapper", 4.8f, 44.9f));
        subtitlesList9.Add(new SubtitleData("Rapper", LanguagesDatabase.GetLanguageValue("UI_10_12"), "Rapper", 10.6f, 49.7f));
        subtitlesList9.Add(new SubtitleData("Rapper", LanguagesDatabase.GetLanguageValue("UI_10_13"), "Rapper", 10.3f, 60.3f));
        subtitlesList9.Add(new SubtitleData("Rapper", LanguagesDatabase.GetLanguageValue("UI_10_14"), "Rapper", 5.1f, 70.6f));
        subtitlesList9.Add(new SubtitleData("Rapper", LanguagesDatabase.GetLanguageValue("UI_10_15"), "Rapper", 5.3f, 75.7f));
        subtitlesList9.Add(new SubtitleData("Rapper", LanguagesDatabase.GetLanguageValue("UI_10_16"), "Rapper", 4.8f, 81.0f));
        subtitlesList9.Add(new SubtitleData("Rapper", LanguagesDatabase.GetLanguageValue("UI_10_17"), "Rapper", 12.3f, 85.8f));
        subtitlesList9.Add(new SubtitleData("Rapper", LanguagesDatabase.GetLanguageValue("UI_10_18"), "Rapper", 2.1f, 98.1f));
        subtitlesList9.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_10_19"), "Locksley", 1.3f, 100.2f));
        subtitlesList9.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_10_20"), "Alan", 5.5f, 101.5f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE9", subtitlesList9);

		/*************************** AId 10 **************************/

		List<SubtitleData> subtitlesList10 = new List<SubtitleData> ();

        // Block 10 takes its text from UI_12 keys, so the key prefix no longer equals the block
        // number plus one. The timing still chains: 0.1 + 4.5 = 4.6.
        subtitlesList10.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_12_0"), "Alan", 4.5f, 0.1f));
        subtitlesList10.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_12_1"), "Locksley", 1.6f, 4.6f));
        subtitlesList10.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_12_2"), "Alan", 6.8f, 6.2f));
        subtitlesList10.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_12_3"), "Alan", 12.3f, 13.0f));
        // Tuck speaks eight lines in a row, starting at 13.0 + 12.3 = 25.3.
        subtitlesList10.Add(new SubtitleData("Tuck", LanguagesDatabase.GetLanguageValue("UI_12_4"), "Tuck", 15.9f, 25.3f));
        subtitlesList10.Add(new SubtitleData("Tuck", LanguagesDatabase.GetLanguageValue("UI_12_5"), "Tuck", 8.2f, 41.2f));
        subtitlesList10.Add(new SubtitleData("Tuck", LanguagesDatabase.GetLanguageValue("UI_12_6"), "Tuck", 15.5f, 49.4f));
        subtitlesList10.Add(new SubtitleData("Tuck", LanguagesDatabase.GetLanguageValue("UI_12_7"), "Tuck", 11.2f, 64.9f));
        subtitlesList10.Add(new SubtitleData("Tuck", LanguagesDatabase.GetLanguageValue("UI_12_8"), "Tuck", 14.9f, 76.1f));
        subtitlesList10.Add(new SubtitleData("Tuck", LanguagesDatabase.GetLanguageValue("UI_12_9"), "Tuck", 17.4f, 91.0f));
        subtitlesList10.Add(new SubtitleData("Tuck", LanguagesDatabase.GetLanguageValue("UI_12_10"), "Tuck", 13.3f, 108.4f));
        subtitlesList10.Add(new SubtitleData("Tuck", LanguagesDatabase.GetLanguageValue("UI_12_11"), "Tuck", 19.7f, 121.7f));
        // Locksley resumes at 121.7 + 19.7 = 141.4, when the last Tuck line ends.
        subtitlesList10.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_12_12"), "Locksley", 7.3f, 141.4f));
        subtitlesList10.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_12_13"), "Alan", 3.2f, 148.7f));
        subtitlesList10.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_12_14"), "Locksley", 2.1f, 151.9f));
        subtitlesList10.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_12_15"), "Alan", 5.5f, 154.0f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE10", subtitlesList10);

		/*************************** AId 11 **************************/

		List<SubtitleData> subtitlesList11 = new List<SubtitleData> ();

        // Block 11 reads UI_13 keys; 0.6 + 4.9 = 5.5.
        subtitlesList11.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_13_0"), "Alan", 4.9f, 0.6f));
        subtitlesList11.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_13_1"), "Locksley", 6.6f, 5.5f));
        subtitlesList11.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_13_2"), "Locksley", 8.1f, 12.1f));
        subtitlesList11.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_13_3"), "Alan", 8.4f, 20.2f));
        subtitlesList11.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_13_4"), "Locksley", 1.1f, 28.6f));
        subtitlesList11.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_13_5"), "Alan", 1.9f, 29.7f));
        subtitlesList11.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_13_6"), "Locksley", 8.2f, 31.6f));
        subtitlesList11.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_13_7"), "Alan", 1.8f, 39.8f));
        subtitlesList11.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_13_8"), "Locksley", 5.6f, 41.6f));
        subtitlesList11.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_13_9"), "Alan", 6.9f, 47.2f));
        subtitlesList11.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_13_10"), "Locksley", 4.9f, 54.1f));
        subtitlesList11.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_13_11"), "Alan", 9.1f, 59.0f));
        subtitlesList11.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_13_12"), "Alan", 5.9f, 68.1f));
        subtitlesList11.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_13_13"), "Locksley", 1.6f, 74.0f));
        subtitlesList11.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_13_14"), "Alan", 7.4f, 75.6f));
        subtitlesList11.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_13_15"), "Locksley", 4.8f, 83.0f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE11", subtitlesList11);

		/*************************** AId 12 **************************/

		List<SubtitleData> subtitlesList12 = new List<SubtitleData> ();

        // Block 12 contains only Gisborne lines; the second starts at 0.5 + 15.2 = 15.7.
        subtitlesList12.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_14_0"), "Gisborne", 15.2f, 0.5f));
        subtitlesList12.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_14_1"), "Gisborne", 10.0f, 15.7f));
        subtitlesList12.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_14_2"), "Gisborne", 16.6f, 25.7f));
        subtitlesList12.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_14_3"), "Gisborne", 17.6f, 42.3f));
        subtitlesList12.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_14_4"), "Gisborne", 11.8f, 59.9f));
        subtitlesList12.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_14_5"), "Gisborne", 18.4f, 71.7f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE12", subtitlesList12);

		/*************************** AId 13 **************************/

		List<SubtitleData> subtitlesList13 = new List<SubtitleData> ();

        // Block 13 reads UI_15 keys; 0.2 + 10.8 = 11.0.
        subtitlesList13.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_15_0"), "Alan", 10.8f, 0.2f));
        subtitlesList13.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_15_1"), "Alan", 4.3f, 11.0f));
        subtitlesList13.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_15_2"), "Locksley", 1.4f, 15.3f));
        subtitlesList13.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_15_3"), "Alan", 1.3f, 16.7f));
        subtitlesList13.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_15_4"), "Locksley", 6.8f, 18.0f));
        subtitlesList13.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_15_5"), "Alan", 9.2f, 24.8f));
        subtitlesList13.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_15_6"), "Locksley", 2.0f, 34.0f));
        subtitlesList13.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_15_7"), "Alan", 3.8f, 36.0f));
        subtitlesList13.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_15_8"), "Locksley", 1.4f, 39.8f));
        subtitlesList13.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_15_9"), "Alan", 8.7f, 41.2f));
        subtitlesList13.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_15_10"), "Locksley", 1.4f, 49.9f));
        subtitlesList13.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_15_11"), "Alan", 1.5f, 51.3f));
        subtitlesList13.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_15_12"), "Locksley", 8.3f, 52.8f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE13", subtitlesList13);

		/*************************** AId 14 **************************/

		List<SubtitleData> subtitlesList14 = new List<SubtitleData> ();

        // Block 14 reads UI_16 keys; 0.3 + 2.5 = 2.8.
        subtitlesList14.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_16_0"), "Locksley", 2.5f, 0.3f));
        subtitlesList14.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_16_1"), "Alan", 3.6f, 2.8f));
        subtitlesList14.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_16_2"), "Locksley", 1.4f, 6.4f));
        subtitlesList14.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_16_3"), "Alan", 7.7f, 7.8f));
        subtitlesList14.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_16_4"), "Alan", 4.4f, 15.5f));
        subtitlesList14.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_16_5"), "Locksley", 0.9f, 19.9f));
        subtitlesList14.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_16_6"), "Alan", 11.3f, 20.8f));
        subtitlesList14.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_16_7"), "Locksley", 1.1f, 32.1f));
        subtitlesList14.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_16_8"), "Alan", 1.9f, 33.2f));
        subtitlesList14.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_16_9"), "Locksley", 5.9f, 35.1f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE14", subtitlesList14);

		/*************************** AId 15 **************************/

		List<SubtitleData> subtitlesList15 = new List<SubtitleData> ();

        // Block 15 reads UI_18 keys and has four Alan lines back to back: 0.0 + 13.8 = 13.8, and
        // 13.8 + 5.9 = 19.7.
        subtitlesList15.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_18_0"), "Alan", 13.8f, 0.0f));
        subtitlesList15.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_18_1"), "Alan", 5.9f, 13.8f));
        subtitlesList15.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_18_2"), "Alan", 12.0f, 19.7f));
        subtitlesList15.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_18_3"), "Alan", 15.5f, 31.7f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE15", subtitlesList15);

		/*************************** AId 16 **************************/

		List<SubtitleData> subtitlesList16 = new List<SubtitleData> ();

        // Block 16's keys begin at UI_19_1 rather than UI_19_0. The first start is 0.1, and 0.1 +
        // 1.9 = 2.0.
        subtitlesList16.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_19_1"), "Locksley", 1.9f, 0.1f));
        subtitlesList16.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_19_2"), "Alan", 1.4f, 2.0f));
        subtitlesList16.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_19_3"), "Locksley", 7.9f, 3.4f));
        subtitlesList16.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_19_4"), "Alan", 7.5f, 11.3f));
        subtitlesList16.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_19_5"), "Locksley", 1.3f, 18.8f));
        subtitlesList16.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_19_6"), "Alan", 3.5f, 20.1f));
        subtitlesList16.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_19_7"), "Locksley", 2.4f, 23.6f));
        subtitlesList16.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_19_8"), "Alan", 4.8f, 26.0f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE16", subtitlesList16);

		/*************************** AId 17 **************************/

		List<SubtitleData> subtitlesList17 = new List<SubtitleData> ();

        // Block 17 is Gisborne only; 0.9 + 3.8 = 4.7.
        subtitlesList17.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_20_0"), "Gisborne", 3.8f, 0.9f));
        subtitlesList17.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_20_1"), "Gisborne", 12.1f, 4.7f));
        subtitlesList17.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_20_2"), "Gisborne", 5.1f, 16.8f));
        subtitlesList17.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_20_3"), "Gisborne", 12.9f, 21.9f));
        subtitlesList17.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_20_4"), "Gisborne", 18.3f, 34.8f));
        subtitlesList17.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_20_5"), "Gisborne", 4.9f, 53.1f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE17", subtitlesList17);

		/*************************** AId 18 **************************/

		List<SubtitleData> subtitlesList18 = new List<SubtitleData> ();

        // Block 18 reads UI_21 keys; 0.4 + 3.8 = 4.2.
        subtitlesList18.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_21_0"), "Alan", 3.8f, 0.4f));
        subtitlesList18.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_21_1"), "Locksley", 1.1f, 4.2f));
        subtitlesList18.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_21_2"), "Alan", 2.9f, 5.3f));
        subtitlesList18.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_21_3"), "Locksley", 1.7f, 8.2f));
        subtitlesList18.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_21_4"), "Alan", 8.6f, 9.9f));
        subtitlesList18.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_21_5"), "Locksley", 3.2f, 18.5f));
        subtitlesList18.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_21_6"), "Alan", 5.6f, 21.7f));
        subtitlesList18.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_21_7"), "Locksley", 3.6f, 27.3f));
        subtitlesList18.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_21_8"), "Alan", 1.7f, 30.9f));
        subtitlesList18.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_21_9"), "Locksley", 3.2f, 32.6f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE18", subtitlesList18);

		/*************************** AId 19 **************************/

		List<SubtitleData> subtitlesList19 = new List<SubtitleData> ();

        // Block 19 starts at 1.1; 1.1 + 13.5 = 14.6.
        subtitlesList19.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_22_0"), "Gisborne", 13.5f, 1.1f));
        subtitlesList19.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_22_1"), "Gisborne", 5.2f, 14.6f));
        subtitlesList19.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_22_2"), "Gisborne", 10.9f, 19.8f));
        subtitlesList19.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_22_3"), "Gisborne", 11.8f, 30.7f));
        subtitlesList19.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_22_4"), "Gisborne", 11.0f, 42.5f));
        subtitlesList19.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_22_5"), "Locksley", 2.1f, 53.5f));
        subtitlesList19.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_22_6"), "Gisborne", 10.4f, 55.6f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE19", subtitlesList19);

		/*************************** AId 20 **************************/

		List<SubtitleData> subtitlesList20 = new List<SubtitleData> ();

        // Block 20 opens with a 19.8 second line at 0.0, so the next line starts at 19.8.
        subtitlesList20.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_23_0"), "Locksley", 19.8f, 0.0f));
        subtitlesList20.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_23_1"), "Locksley", 5.4f, 19.8f));
        subtitlesList20.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_23_2"), "Alan", 2.0f, 25.2f));
        subtitlesList20.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_23_3"), "Locksley", 15.9f, 27.2f));
        subtitlesList20.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_23_4"), "Locksley", 13.2f, 43.1f));
        subtitlesList20.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_23_5"), "Locksley", 11.3f, 56.3f));
        subtitlesList20.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_23_6"), "Locksley", 11.5f, 67.6f));
        subtitlesList20.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_23_7"), "Locksley", 9.0f, 79.1f));
        subtitlesList20.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_23_8"), "Locksley", 14.2f, 88.1f));
        subtitlesList20.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_23_9"), "Locksley", 4.3f, 102.3f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE20", subtitlesList20);

		/*************************** AId 21 **************************/

		List<SubtitleData> subtitlesList21 = new List<SubtitleData> ();

        // Block 21 reads UI_17 keys and uses two-decimal timings, but chains the same way: 6.6 +
        // 1.55 = 8.15, then 8.15 + 1.08 = 9.23.
        subtitlesList21.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_17_0"), "Locksley", 6.6f, 0.0f));
        subtitlesList21.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_17_1"), "Gisborne", 1.55f, 6.6f));
        subtitlesList21.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_17_2"), "Locksley", 1.08f, 8.15f));
        subtitlesList21.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_17_3"), "Gisborne", 11.69f, 9.23f));
        subtitlesList21.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_17_4"), "Locksley", 1.51f, 20.92f));
        subtitlesList21.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_17_5"), "Gisborne", 10.35f, 22.43f));
        subtitlesList21.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_17_6"), "Locksley", 4.7f, 36.36f));
        subtitlesList21.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_17_7"), "Gisborne", 6.34f, 41.06f));
        subtitlesList21.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_17_8"), "Locksley", 1.9f, 47.4f));
        subtitlesList21.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_17_9"), "Gisborne", 1.64f, 49.3f));
        subtitlesList21.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_17_10"), "Locksley", 4.57f, 50.94f));
        subtitlesList21.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_17_11"), "Gisborne", 14.29f, 55.51f));
        subtitlesList21.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_17_12"), "Gisborne", 6.63f, 69.8f));
        subtitlesList21.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_17_13"), "Locksley", 1.0f, 76.43f));
        subtitlesList21.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_17_14"), "Gisborne", 9.9f, 77.43f));
        subtitlesList21.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_17_15"), "Gisborne", 9.37f, 87.33f));
        subtitlesList21.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_17_16"), "Gisborne", 5.22f, 96.7f));
        subtitlesList21.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_17_17"), "Locksley", 5.12f, 104.81f));
        subtitlesList21.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_17_18"), "Gisborne", 13.8f, 109.93f));
        subtitlesList21.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_17_19"), "Locksley", 3.05f, 128.03f));
        subtitlesList21.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_17_20"), "Alan", 1.61f, 131.08f));
        subtitlesList21.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_17_21"), "Locksley", 0.53f, 132.69f));
        subtitlesList21.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_17_22"), "Alan", 5.22f, 133.22f));
        subtitlesList21.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_17_23"), "Alan", 6.08f, 138.44f));
        // At 0.33 seconds this is the shortest duration in the table, shown from 144.52 to 144.85.
        subtitlesList21.Add(new SubtitleData("Locksley", LanguagesDatabase.GetLanguageValue("UI_17_24"), "Locksley", 0.33f, 144.52f));
        subtitlesList21.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_17_25"), "Alan", 2.2f, 144.85f));
        subtitlesList21.Add(new SubtitleData("Gisborne", LanguagesDatabase.GetLanguageValue("UI_17_26"), "Gisborne", 6.5f, 147.05f));

        this._subtitles.Add ("VO_FULL_STORYDIALOGUE21", subtitlesList21);

		/*************************** AId 22 **************************/

		List<SubtitleData> subtitlesList22 = new List<SubtitleData> ();

        // Block 22 starts its first line at 46.38 seconds, so no subtitle is timed for the opening
        // part of that dialogue. After that the entries chain as usual: 46.38 + 6.45 = 52.83. The
        // speaker "Captain" appears only in this block.
        subtitlesList22.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_24_1"), "Alan", 6.45f, 46.38f));
        subtitlesList22.Add(new SubtitleData("Captain", LanguagesDatabase.GetLanguageValue("UI_24_2"), "Captain", 4.52f, 52.83f));
        subtitlesList22.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_24_3"), "Alan", 10.05f, 57.35f));
        subtitlesList22.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_24_4"), "Alan", 12.68f, 67.4f));
        subtitlesList22.Add(new SubtitleData("Captain", LanguagesDatabase.GetLanguageValue("UI_24_5"), "Captain", 5.03f, 80.08f));
        subtitlesList22.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_24_6"), "Alan", 13.14f, 85.11f));
        subtitlesList22.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_24_7"), "Alan", 14.71f, 98.25f));
        subtitlesList22.Add(new SubtitleData("Captain", LanguagesDatabase.GetLanguageValue("UI_24_8"), "Captain", 3.36f, 115.86f));
        subtitlesList22.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_24_9"), "Alan", 14.94f, 119.22f));
        subtitlesList22.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_24_10"), "Alan", 11.3f, 134.16f));
        subtitlesList22.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_24_11"), "Alan", 14.06f, 145.46f));
        subtitlesList22.Add(new SubtitleData("Captain", LanguagesDatabase.GetLanguageValue("UI_24_12"), "Captain", 3.73f, 159.52f));
        subtitlesList22.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_24_13"), "Alan", 12.31f, 163.25f));
        subtitlesList22.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_24_14"), "Alan", 8.3f, 175.56f));
        subtitlesList22.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_24_15"), "Alan", 14.8f, 183.95f));
        // The final entry takes its text from a UI_25 key while the rest of the block uses UI_24.
        // It starts at 221.62, after a gap: the previous line ends at 183.95 + 14.8 = 198.75.
        subtitlesList22.Add(new SubtitleData("Alan", LanguagesDatabase.GetLanguageValue("UI_25_0"), "Alan", 2.31f, 221.62f));

        // After this call the table holds 23 keys, VO_FULL_STORYDIALOGUE0 through
        // VO_FULL_STORYDIALOGUE22.
        this._subtitles.Add ("VO_FULL_STORYDIALOGUE22", subtitlesList22);

	}

	/// <summary>
	/// Every request to show one subtitle goes through this method. A non-null audioRef selects the
	/// cutscene display and is handed to its Setup. Null, the default and the only value
	/// DisplayGameplaySubtitle uses, selects the gameplay display. When subtitles are turned off
	/// the method returns before touching either display, so a subtitle already showing stays as it
	/// is.
	/// </summary>
	public void DisplaySubtitle(SubtitleData subtitle, AudioSource audioRef = null)
	{
		// Check if player desires subtitles
		if (!SettingsManager.Settings.ShowSubtitles) {return;}
		
		// Only the presence of audioRef decides which display is used; the subtitle's own data
		// plays no part in that choice.
		if(audioRef != null){
			//Displaying cutscene Subtitle
			_cutsceneObject.gameObject.SetActive (true);
			// The cutscene display receives the AudioSource along with the data; the gameplay
			// display below does not.
			_cutsceneObject.Setup (subtitle, audioRef);
		}
		else
		{
			//Displaying gameplay Subtitle
			_subtitleObject.gameObject.SetActive (true);
			// The gameplay display gets only the data, so its timing depends on the duration and
			// start values inside the subtitle.
			_subtitleObject.Setup (subtitle);
		}
	}

	/// <summary>
	/// Deactivates only the gameplay display. Neither hide method checks the subtitle setting, so
	/// hiding works even while subtitles are off.
	/// </summary>
	public void HideSubtitle(){
		this._subtitleObject.gameObject.SetActive (false);
	}

	/// <summary>
	/// The counterpart for the cutscene display, which the constructor leaves in its scene state.
	/// </summary>
	public void HideCutsceneSubtitles(){
		this._cutsceneObject.gameObject.SetActive (false);
	}

	/// <summary>
	/// Displays the gameplay subtitle.
	/// For gameplay events.
	/// </summary>
	/// <param name="audioItem">Audio item.</param>
	/// <param name="charIndex">Char index.</param>
	public void DisplayGameplaySubtitle(AudioSubItem audioItem, int charIndex){
		// Builds a one-off gameplay subtitle from a voice clip. The clip name plays three roles:
		// it sets the default speaker, it is the language key for the spoken text, and together
		// with charIndex it decides the character identifier and the key for the displayed speaker
		// name. character starts empty and stays empty if no case below assigns it.
		string character="";

		// Determine speaker from name of audio clip; it stays the language key unless replaced below
		string speakerKey = GetSpeakerFromName(audioItem.Clip.name);

		// AI voice clips use the AI character
		if (charIndex >= 2) {
			// charIndex values 2 to 5 map to the four AI characters after 2 is subtracted; for
			// example, 3 becomes 1 and selects AI_Knight with name key HEAVY. Values of 6 or more
			// match no case, which leaves character empty and speakerKey as GetSpeakerFromName
			// returned it.
			charIndex -= 2;
			switch (charIndex) {
			case 0:
				character = "AI_Archer";
				speakerKey = "SNIPER";
				break;
			case 1:
				character = "AI_Knight";
				speakerKey = "HEAVY";
				break;
			case 2:
				character = "AI_Pawn";
				speakerKey = "PATROL";
				break;
			case 3:
				character = "AI_Rogue";
				speakerKey = "VISOR";
				break;
			}
		} else {
			// Applies when charIndex is below 2. A clip that resolves to Locksley is credited to
			// whichever character ActivePlayerName names, compared without regard to case. For
			// example, "MIDGE" yields character Midge and name key UI_CHARACTER_NAME_MIDGE, and
			// any unlisted value falls back to Locksley.
			if (speakerKey.Trim() == "Locksley") {
				// First determine character select position, shift down to real place
				character = _activePlayerName;

				switch (character.ToLower()) {
				case "locksley":
					character = "Locksley";
					speakerKey = "UI_CHARACTER_NAME_LOCKSLEY";
					break;
				case "midge":
					character = "Midge";
					speakerKey = "UI_CHARACTER_NAME_MIDGE";
					break;
				case "alan":
					character = "Alan";
					speakerKey = "UI_CHARACTER_NAME_ALAN";
					break;
				case "gisborne":
					character = "Gisborne";
					speakerKey = "UI_CHARACTER_NAME_GISBORNE";
					break;
				default:
					// Hack to resolve an issue where control was transferred but locksley still plays throwing
					character = "Locksley";
					speakerKey = "UI_CHARACTER_NAME_LOCKSLEY";
					break;
				}
			} else {
				// Other speakers are mapped straight from GetSpeakerFromName's result. Alan,
				// Gisborne and Midge map to their own name keys. "Guard", returned for VO_NPC
				// clips, matches no case and takes the default, so it is shown as Locksley.
				switch (speakerKey.ToLower()) {
				case "locksley":
					character = "Locksley";
					speakerKey = "UI_CHARACTER_NAME_LOCKSLEY";
					break;
				case "midge":
					character = "Midge";
					speakerKey = "UI_CHARACTER_NAME_MIDGE";
					break;
				case "alan":
					character = "Alan";
					speakerKey = "UI_CHARACTER_NAME_ALAN";
					break;
				case "gisborne":
					character = "Gisborne";
					speakerKey = "UI_CHARACTER_NAME_GISBORNE";
					break;
				default:
					// Hack to resolve an issue where control was transferred but locksley still plays throwing
					character = "Locksley";
					speakerKey = "UI_CHARACTER_NAME_LOCKSLEY";
					break;
				}
			}
		}

		// The clip name is used as the language key for the text itself, so a clip gets a subtitle
		// only if the language table has an entry under its exact name.
		string subtitleText = LanguagesDatabase.GetLanguageValue (audioItem.Clip.name);
		// speakerKey now holds either a UI_CHARACTER_NAME key or an AI key such as SNIPER, unless
		// charIndex was 6 or more. Only subtitleText is compared against "LDerror" below;
		// characterName is passed on exactly as returned.
		string characterName = LanguagesDatabase.GetLanguageValue (speakerKey);

		// Check if langugage exists, otherwise just skip
		if (subtitleText != "LDerror") {
			// Display subtitle (considered gameplay), so display time is the length of sample
			SubtitleData subtitle = new SubtitleData (characterName, subtitleText, character, audioItem.Clip.length, 0.0f);
			// No AudioSource is passed, so DisplaySubtitle sends this subtitle to the gameplay
			// display and applies the ShowSubtitles setting.
			DisplaySubtitle (subtitle);
		}
	}

	/// <summary>
	/// Maps a clip name to a speaker by testing for substrings in its upper-cased form, so the
	/// match ignores case. Tests run in order and the first hit wins: "ALAN" or "VO_AI" anywhere
	/// gives Alan even if the name also contains VO_GIS. For example, "vo_gis_taunt" becomes
	/// "VO_GIS_TAUNT", fails the first two tests and returns Gisborne. A name that matches nothing
	/// returns Locksley.
	/// </summary>
	private string GetSpeakerFromName(string input){
		input = input.ToUpper ();
		if(input.Contains("VO_AI") || input.Contains("ALAN")){
			return "Alan";
		}else if(input.Contains("VO_LOC") || input.Contains("VO_LOCKSLEY")){
			return "Locksley";
		}else if(input.Contains("VO_GIS")){
			return "Gisborne";
		}else if(input.Contains("VO_FEM")){
			return "Midge";
		}else if(input.Contains("VO_NPC")){
			// "Guard" has no matching case in DisplayGameplaySubtitle and ends in that method's
			// default branch.
			return "Guard";
		}
		return "Locksley";
	}

	/// <summary>
	/// Returns the stored list itself, not a copy, so a caller that edits it changes what later
	/// callers receive until the next load. An unknown key logs an error, with the key wrapped in
	/// bold rich-text tags for the Unity console, and returns null. Callers must check for null, as
	/// GetSubtitlesForDialogueChain does.
	/// </summary>
	public List<SubtitleData> GetSubtitlesForDialogue(string dialogueKey){
		//Check if there is an entry for this dialogue key
		if (_subtitles.ContainsKey (dialogueKey)) {
			return _subtitles [dialogueKey];
		} else {
		Debug.LogError ("The requested subtitles for the dialogue key <b>"+dialogueKey+"</b> were not found");
		}
		// Reached only for an unknown key; the found case returns earlier.
		return null;
	}

	/// <summary>
	/// Shows the first entry stored under "testDialogue" through the gameplay path. It indexes the
	/// dictionary directly, so unlike GetSubtitlesForDialogue there is no logging or null return:
	/// the key must be present and its list must not be empty.
	/// </summary>
	public void DisplayTest(){
		DisplaySubtitle(this._subtitles ["testDialogue"] [0]);
	}

	/// <summary>
	/// Joins the timelines for each key in data.DialogueVOSequence into a new list, in array order.
	/// Keys with no entry are logged by GetSubtitlesForDialogue and skipped, so the result can be
	/// short or empty but is never null.
	/// </summary>
	public List<SubtitleData> GetSubtitlesForDialogueChain(DialogueSetup data){
		List<SubtitleData> chain = new List<SubtitleData> ();

		for (int i = 0; i < data.DialogueVOSequence.Length; i++) {
			List<SubtitleData> part = GetSubtitlesForDialogue(data.DialogueVOSequence[i]);
			if (part != null) {
				// Entries are appended unchanged and keep their own start times, which restart
				// near zero for each dialogue. Timings from different parts are therefore not
				// offset against each other; for example, block 2 still starts at 0.7 even when it
				// follows block 1.
				chain.AddRange(part);
			}
		}
		return chain;
	}

    /// <summary>
    /// Calls LoadSubtitles again, which re-reads all text from LanguagesDatabase and replaces the
    /// dictionary. The displays, Instance and ActivePlayerName are left as they are, and lists
    /// returned earlier still hold the old text.
    /// </summary>
    internal void Rebuild()
    {
        LoadSubtitles();
    }
}
