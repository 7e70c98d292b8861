// Stand-in for the audio toolkit's AudioController: a scene singleton holding the categories and items; plays
// an item as an AudioObject that tracks its time and end. A category volume set is not kept (nothing reads it
// back); only an unknown category name is reported.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public AudioCategory[] AudioCategories;
	static AudioController _instance;
	internal static readonly List<AudioObject> playing = new List<AudioObject>();

	void Awake()
	{
		if (_instance != null && _instance != this) { Destroy(gameObject); return; }
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy() { if (_instance == this) _instance = null; }

	static AudioController Get()
	{
		if (_instance == null) Debug.LogWarning("No AudioController found in the scene");
		return _instance;
	}

	static AudioCategory FindCategory(string name)
	{
		var c = Get();
		if (c != null && c.AudioCategories != null) foreach (var cat in c.AudioCategories) if (cat.Name == name) return cat;
		return null;
	}

	public static AudioObject Play(string audioID) { return Play(audioID, 1f); }

	public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj = null)
	{
		return PlayAt(audioID, 0f, 0f, worldPosition, parentObj);
	}

	/// <summary>
	/// The volume argument is ignored in this stub, unlike the toolkit, which plays the item at
	/// that volume.
	/// </summary>
	public static AudioObject Play(string audioID, float volume, float delay = 0f, float startTime = 0f)
	{
		return PlayAt(audioID, delay, startTime, _instance != null ? _instance.transform.position : Vector3.zero, null);
	}

	static AudioObject PlayAt(string audioID, float delay, float startTime, Vector3 pos, Transform parent)
	{
		var c = Get();
		if (c == null) return null;
		if (c.AudioCategories != null)
			foreach (var cat in c.AudioCategories)
				if (cat.AudioItems != null)
					foreach (var item in cat.AudioItems)
						if (item.Name == audioID)
						{
							var go = new GameObject("AudioObject:" + audioID);
							go.transform.position = pos;
							go.transform.SetParent(parent != null ? parent : c.transform, true);
							var sub = item.subItems != null && item.subItems.Length > 0 ? item.subItems[Random.Range(0, item.subItems.Length)] : null;
							// The object only counts time toward the clip's length; no AudioSource
							// is made and nothing is heard, unlike the toolkit, which plays the
							// clip.
							var ao = go.AddComponent<AudioObject>();
							ao.Begin(item, cat, sub, delay, startTime);
							return ao;
						}
		Debug.LogWarning("Audio item with name '" + audioID + "' does not exist");
		return null;
	}

	public static bool Stop(string audioID, float fadeOut)
	{
		bool found = false;
		foreach (var ao in playing.ToArray()) if (ao.audioID == audioID) { ao.Stop(fadeOut); found = true; }
		return found;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		if (FindCategory(name) == null) Debug.LogWarning("No audio category with name " + name);
	}

	public static List<AudioObject> GetPlayingAudioObjects(bool includePausedAudio = false)
	{
		return new List<AudioObject>(playing);
	}

	public static List<AudioObject> GetPlayingAudioObjectsInCategory(string categoryName, bool includePausedAudio = false)
	{
		return playing.FindAll(a => a.category.Name == categoryName);
	}
}
