/*
 * Read-only record for one subtitle line: speaker, text, picture reference, start time and
 * duration. The constructor turns a known speaker key into a localised name through
 * LanguagesDatabase and keeps any other name as given. EndTime gives the point at which the line
 * stops.
 */
using UnityEngine;

public class SubtitleData {

        public SubtitleData(string characterName, string subtitleText, string pictureRef, float duration, float startTime)
        {
			// The key is lowercased before matching, so "Locksley" and "LOCKSLEY" both map; a null
			// characterName throws here.
			switch(characterName.ToLower())
			{
				case "locksley": CharacterName = LanguagesDatabase.GetLanguageValue("UI_CHARACTER_NAME_LOCKSLEY"); break;
				case "midge": CharacterName = LanguagesDatabase.GetLanguageValue("UI_CHARACTER_NAME_MIDGE"); break;
				case "alan": CharacterName = LanguagesDatabase.GetLanguageValue("UI_CHARACTER_NAME_ALAN"); break;
				case "gisborne": CharacterName = LanguagesDatabase.GetLanguageValue("UI_CHARACTER_NAME_GISBORNE"); break;
				case "rapper": CharacterName = LanguagesDatabase.GetLanguageValue("UI_CHARACTER_NAME_RAPPER"); break;
				case "tuck": CharacterName = LanguagesDatabase.GetLanguageValue("UI_CHARACTER_NAME_TUCK"); break;
				case "captain": CharacterName = LanguagesDatabase.GetLanguageValue("UI_CHARACTER_NAME_CAPTAIN"); break;
				case "the assassin": CharacterName = LanguagesDatabase.GetLanguageValue("target_The_Assassin"); break;
				case "the banker": CharacterName =LanguagesDatabase.GetLanguageValue("target_The_Banker"); break;
				case "the deposed queen": CharacterName =LanguagesDatabase.GetLanguageValue("target_The_Deposed_Queen"); break;
				case "news reporter": CharacterName =LanguagesDatabase.GetLanguageValue("UI_CHARACTER_NAME_NEWS_REPORTER"); break;
				// Unknown speakers keep their original spelling and case and are not localised.
				default: CharacterName = characterName; break;
			}
            SubtitleText = subtitleText;
            SubtitlePicture = pictureRef;
            SubtitleDuration = duration;
            SubtitleStartTime = startTime;
        }
        public string SubtitlePicture { get; private set; }
        public string SubtitleText { get; private set; }
        public string CharacterName { get; private set; }
        public float SubtitleDuration { get; private set; }
        public float SubtitleStartTime { get; private set; }

        /// <summary>
        /// A line starting at 12.5 with a duration of 3 ends at 15.5.
        /// </summary>
        public float EndTime { get { return SubtitleStartTime + SubtitleDuration; } }
}
