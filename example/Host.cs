// Plays Unity's part for the game: copies the data into a working folder, loads the scenes, steps
// frames, takes the player's commands and tells what the screen shows.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Parse;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
	public static string Root
	{
		get
		{
			string dir = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "Assembly-CSharp.csproj"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return dir;
		}
	}

	// Starts the game with its data in work/Assets and its saves in work/persistent; files already
	// in the working folder (settings, saved levels) are kept.
	public static void Start(string work)
	{
		Copy(Path.Combine(Root, "Assets"), Path.Combine(work, "Assets"));
		EngineHost.SetPaths(Path.Combine(work, "Assets"), Path.Combine(work, "persistent"));
		// The community server holds its statistics record from the start, as the live one does.
		if (ParseObject.GetQuery("communityStats").FirstAsync().IsFaulted)
		{
			ParseObject stats = new ParseObject("communityStats");
			stats["TotalMaps"] = 0;
			stats.SaveAsync();
		}
		Scenes.Register();
		EngineHost.LoadScene("loadGame");
		EngineHost.Step();
		EngineHost.LoadScene("main");
		EngineHost.RunSeconds(2);
		Scenes.TimeVoiceOvers();
	}

	static void Copy(string from, string to)
	{
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			if (!File.Exists(target)) File.Copy(file, target);
		}
	}

	// An active object by name or path, else a shown label with that text (an NGUI label stands for
	// the button it is on), else a path from such a label; the last one found, as later objects sit on top.
	public static GameObject Find(string name)
	{
		GameObject found = GameObject.Find(name);
		if (found != null) return found;
		found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).LastOrDefault();
		if (found != null) return found;
		found = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text == name && Opacity(t.transform) > 0).Select(t => t.gameObject).LastOrDefault();
		if (found != null) return found;
		found = UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.text == name && l.finalAlpha > 0).Select(l => l.transform.parent.gameObject).LastOrDefault();
		if (found != null || !name.Contains('/')) return found;
		// A path may start at a shown text: "Whistle/btnSecondary" is the btnSecondary nearest the text "Whistle".
		string[] parts = name.Split('/', 2);
		for (Transform t = Find(parts[0])?.transform; t != null; t = t.parent)
		{
			Transform below = t.Find(parts[1]);
			if (below != null) return below.gameObject;
		}
		return null;
	}

	// A uGUI object gets a pointer click through the EventSystem; an NGUI widget gets NGUI's press
	// and click messages.
	public static void Click(string name)
	{
		GameObject target = Find(name) ?? throw new ArgumentException("Nothing called or labelled " + name + " is on the screen.");
		if (target.GetComponentInParent<IEventSystemHandler>() != null)
			EngineHost.Click(target);
		else
		{
			UICamera.selectedObject = target;
			UICamera.Notify(target, "OnPress", true);
			UICamera.Notify(target, "OnPress", false);
			UICamera.Notify(target, "OnClick", null);
		}
		EngineHost.RunSeconds(1);
	}

	// A key by its KeyCode name, or an action by its cInput name (its keyboard binding is pressed).
	public static void Press(string key)
	{
		EngineHost.PressKey(KeyOf(key));
		EngineHost.RunSeconds(1);
	}

	public static void Hold(string key, float seconds)
	{
		KeyCode code = KeyOf(key);
		EngineHost.SetKey(code, true);
		EngineHost.RunSeconds(seconds);
		EngineHost.SetKey(code, false);
		EngineHost.RunSeconds(0.5f);
	}

	static KeyCode KeyOf(string key)
	{
		KeyCode code;
		if (Enum.TryParse(key, out code)) return code;
		return (KeyCode)Enum.Parse(typeof(KeyCode), cInput.GetText(key, 2));
	}

	public static void Type(string text)
	{
		EngineHost.TypeText(text);
		EngineHost.RunSeconds(0.5f);
	}

	public static void Wait(float seconds)
	{
		EngineHost.RunSeconds(seconds);
	}

	public static UIScreens? ActiveScreen
	{
		get
		{
			UICanvasScreen screen = Scenes.CanvasController == null ? null : Scenes.CanvasController.ActiveCanvas;
			return screen == null ? (UIScreens?)null : screen.ScreenType;
		}
	}

	// The texts a player can see: active, enabled and not faded out.
	public static string[] VisibleTexts()
	{
		var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && Opacity(t.transform) > 0).Select(t => t.text);
		var labels = UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.enabled && l.finalAlpha > 0).Select(l => l.text);
		return texts.Concat(labels).Where(s => !string.IsNullOrEmpty(s)).ToArray();
	}

	static float Opacity(Transform t)
	{
		float alpha = 1;
		for (; t != null; t = t.parent)
		{
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			if (group != null) alpha *= group.alpha;
		}
		return alpha;
	}

	public static string Show()
	{
		StringBuilder screen = new StringBuilder("== " + (ActiveScreen?.ToString() ?? "no screen") + " ==\n");
		foreach (string text in VisibleTexts()) screen.Append("  ").Append(text.Replace("\n", " / ")).Append('\n');
		return screen.ToString();
	}

	// One command line; false when the player quits.
	public static bool Execute(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "click": Click(rest); break;
			case "key": Press(rest); break;
			case "hold": string[] hold = rest.Split(' '); Hold(hold[0], float.Parse(hold[1])); break;
			case "type": Type(rest); break;
			case "wait": Wait(float.Parse(rest)); break;
			case "ngui": Scenes.SwitchNgui(); break;
			case "show": case "": break;
			case "quit": return false;
			default: throw new ArgumentException("Commands: click <object>, key <key or action>, hold <key> <seconds>, type <text>, wait <seconds>, ngui, show, quit");
		}
		return !EngineHost.QuitRequested;
	}
}
