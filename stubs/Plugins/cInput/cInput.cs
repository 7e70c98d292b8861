// Stand-in for cInput (the key binding asset): named actions with a primary and a secondary input, axes made of two
// actions, rebinding by scanning for the next input, on top of UnityEngine.Input. Inputs are KeyCode names ("Space",
// "Mouse0", "Joystick1Button0") or joystick axis directions ("Joy1 Axis 2-"). Bindings are kept between runs in cInput.txt
// in the persistent data folder, and an action defined again takes its kept binding.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class cInput
{
	class Action
	{
		public string[] Keys, Defaults; // name, primary, secondary
		public int ConsumedFrame = -1;
	}

	class Axis
	{
		public string Negative, Positive;
		public float Value;
		public int Frame = -1;
	}

	// held state of a joystick axis input when last read, for its down/up edges
	class Edge
	{
		public int Frame = -1;
		public bool Was, Is;
	}

	static readonly KeyCode[] _keyCodes = (KeyCode[])Enum.GetValues(typeof(KeyCode));
	static readonly List<Action> _actions = new List<Action>();
	static readonly Dictionary<string, Action> _byName = new Dictionary<string, Action>();
	static readonly Dictionary<string, Axis> _axes = new Dictionary<string, Axis>();
	static readonly Dictionary<string, Edge> _edges = new Dictionary<string, Edge>();
	static Action _scanAction;
	static int _scanSlot, _scanFrame;
	static bool _scanMouseButtons, _scanJoyAxes, _scanJoyButtons, _scanKeyboard;

	public static bool allowDuplicates;
	public static float deadzone = 0.2f, sensitivity = 3f, gravity = 3f;

	public static int length
	{
		get { return _actions.Count; }
	}

	// While scanning, the first allowed input pressed after the ChangeKey frame becomes the binding; Escape cancels
	public static bool scanning
	{
		get
		{
			if (_scanAction != null && Time.frameCount > _scanFrame)
				Scan();
			return _scanAction != null;
		}
	}

	public static void Init()
	{
		_actions.Clear();
		_byName.Clear();
		_axes.Clear();
		_edges.Clear();
		_scanAction = null;
	}

	public static void SetKey(string action, string primary, string secondary = "None")
	{
		Action a;
		if (!_byName.TryGetValue(action, out a))
		{
			_byName[action] = a = new Action();
			_actions.Add(a);
		}
		a.Defaults = new[] { action, primary, secondary };
		a.Keys = Kept(action) ?? (string[])a.Defaults.Clone();
	}

	static string KeptFile
	{
		get { return Path.Combine(Application.persistentDataPath, "cInput.txt"); }
	}

	// The kept bindings by action, read from the file once after each write
	static Dictionary<string, string[]> _kept;

	static string[] Kept(string action)
	{
		if (_kept == null)
		{
			_kept = new Dictionary<string, string[]>();
			if (File.Exists(KeptFile))
				foreach (string line in File.ReadAllLines(KeptFile))
				{
					string[] keys = line.Split('\t');
					_kept[keys[0]] = keys;
				}
		}
		string[] kept;
		return _kept.TryGetValue(action, out kept) ? (string[])kept.Clone() : null;
	}

	static void Keep()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(KeptFile, _actions.ConvertAll(a => string.Join("\t", a.Keys)));
		_kept = null;
	}

	public static void SetAxis(string axis, string negativeAction, string positiveAction)
	{
		_axes[axis] = new Axis { Negative = negativeAction, Positive = positiveAction };
	}

	public static void ResetInputs()
	{
		foreach (Action a in _actions)
			a.Keys = (string[])a.Defaults.Clone();
		Keep();
	}

	public static void ResetInput(string action)
	{
		Action a = Find(action);
		if (a != null)
			a.Keys = (string[])a.Defaults.Clone();
		Keep();
	}

	public static string GetText(int index, int which)
	{
		return _actions[index].Keys[which];
	}

	public static string GetText(string action, int which = 1)
	{
		Action a = Find(action);
		return a == null ? string.Empty : a.Keys[which];
	}

	public static void ChangeKey(int index, int which, bool allowMouseAxis, bool allowMouseButtons, bool allowJoystickAxis, bool allowJoystickButtons, bool allowKeyboard)
	{
		_scanAction = _actions[index];
		_scanSlot = which;
		_scanFrame = Time.frameCount;
		_scanMouseButtons = allowMouseButtons;
		_scanJoyAxes = allowJoystickAxis;
		_scanJoyButtons = allowJoystickButtons;
		_scanKeyboard = allowKeyboard; // mouse axes are never bound (every caller disallows them)
	}

	// Down/Up of the action read false for the rest of this frame
	public static void ConsumeEvent(string action)
	{
		Action a = Find(action);
		if (a != null)
			a.ConsumedFrame = Time.frameCount;
	}

	public static bool GetKey(string action)
	{
		return Strength(action) > 0f;
	}

	public static bool GetKeyDown(string action)
	{
		return Changed(action, true);
	}

	public static bool GetKeyUp(string action)
	{
		return Changed(action, false);
	}

	public static bool GetButton(string action) { return GetKey(action); }
	public static bool GetButtonDown(string action) { return GetKeyDown(action); }
	public static bool GetButtonUp(string action) { return GetKeyUp(action); }

	// -1..1: positive action minus negative action, moving toward that at sensitivity per second (gravity when it is 0)
	public static float GetAxis(string axis)
	{
		Axis x;
		if (!_axes.TryGetValue(axis, out x))
		{
			Debug.LogError("cInput: no axis named " + axis);
			return 0f;
		}
		if (x.Frame != Time.frameCount)
		{
			float target = Strength(x.Positive) - Strength(x.Negative);
			x.Value = Mathf.MoveTowards(x.Value, target, (target == 0f ? gravity : sensitivity) * Time.unscaledDeltaTime * Math.Max(1, Time.frameCount - x.Frame));
			x.Frame = Time.frameCount;
		}
		return x.Value;
	}

	static Action Find(string action)
	{
		Action a;
		if (!_byName.TryGetValue(action, out a))
			Debug.LogError("cInput: no input named " + action);
		return a;
	}

	static bool IsAxis(string input)
	{
		return input.Contains(" Axis ");
	}

	// How far one input is pressed, 0..1 (joystick axes below the deadzone count as 0)
	static float InputStrength(string input)
	{
		if (IsAxis(input))
		{
			float v = Input.GetAxis(input.Substring(0, input.Length - 1)) * (input.EndsWith("-") ? -1f : 1f);
			return v > deadzone ? v : 0f;
		}
		KeyCode k;
		return Enum.TryParse(input, out k) && Input.GetKey(k) ? 1f : 0f;
	}

	static float Strength(string action)
	{
		Action a = Find(action);
		return a == null ? 0f : Mathf.Max(InputStrength(a.Keys[1]), InputStrength(a.Keys[2]));
	}

	// Key edges come from Input; an axis input's edges compare with its state when it was last read
	static bool Changed(string action, bool down)
	{
		Action a = Find(action);
		if (a == null || a.ConsumedFrame == Time.frameCount)
			return false;
		bool result = false;
		for (int s = 1; s < 3; s++)
		{
			string input = a.Keys[s];
			KeyCode k;
			if (IsAxis(input))
			{
				Edge e;
				if (!_edges.TryGetValue(input, out e))
					_edges[input] = e = new Edge();
				if (e.Frame != Time.frameCount)
				{
					e.Was = e.Is;
					e.Is = InputStrength(input) > 0f;
					e.Frame = Time.frameCount;
				}
				result |= down ? e.Is && !e.Was : e.Was && !e.Is;
			}
			else if (Enum.TryParse(input, out k))
				result |= down ? Input.GetKeyDown(k) : Input.GetKeyUp(k);
		}
		return result;
	}

	static void Scan()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			_scanAction = null;
			return;
		}
		string found = null;
		foreach (KeyCode k in _keyCodes)
		{
			string name = k.ToString();
			bool allowed = name.StartsWith("Joystick") ? _scanJoyButtons : name.StartsWith("Mouse") ? _scanMouseButtons : _scanKeyboard;
			if (k != KeyCode.None && allowed && Input.GetKeyDown(k))
			{
				found = name;
				break;
			}
		}
		for (int n = 1; found == null && _scanJoyAxes && n <= 10; n++)
		{
			float v = Input.GetAxis("Joy1 Axis " + n);
			if (Mathf.Abs(v) > 0.5f)
				found = "Joy1 Axis " + n + (v > 0f ? "+" : "-");
		}
		if (found == null)
			return;
		if (!allowDuplicates)
			foreach (Action a in _actions)
				for (int s = 1; s < 3; s++)
					if (a.Keys[s] == found)
						a.Keys[s] = "None";
		_scanAction.Keys[_scanSlot] = found;
		_scanAction = null;
		Keep();
	}
}
