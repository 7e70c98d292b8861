/*
 * Initializes the Parse client with an application id, Windows key and server when the component
 * starts, and logs any Parse or Unity exception with its stack trace.
 */
using UnityEngine;
using Parse;
using UnityEngine.UI;

public class ParseInit : MonoBehaviour {
	void Start() {
		try {
			ParseClient.Initialize (new ParseClient.Configuration {
				ApplicationId = "YOUR_PARSE_APPLICATION_ID",
				WindowsKey = "YOUR_PARSE_WINDOWS_KEY",
				Server = "http://parseapi.back4app.com"
			});
		}
		catch(ParseException e) {
			Debug.LogError ("PARSE EXCEPTION " + e.Message + "\n" + e.StackTrace);
		}
		catch(UnityException e) {
			Debug.LogError ("EXCEPTION " + e.Message + "\n" + e.StackTrace);
		}
	}
}
