// Stand-in for the audio toolkit's AudioObject and its data classes: one playing item on its own GameObject.
// Its time runs from the start time (after any delay) in real time, as audio plays on while the game is
// paused; at the clip's end, or after a fade-out, it stops and destroys itself. Looping items wrap round instead of ending.
using UnityEngine;

[System.Serializable]
public class AudioCategory
{
	public string Name;
	public AudioItem[] AudioItems;
}

[System.Serializable]
public class AudioItem
{
	public string Name;
	public bool Loop;
	public AudioSubItem[] subItems;
}

[System.Serializable]
public class AudioSubItem
{
	public AudioClip Clip;
}

public class AudioObject : MonoBehaviour
{
	public AudioItem audioItem { get; private set; }
	public AudioCategory category { get; private set; }
	public AudioSubItem subItem { get; private set; }
	public string audioID { get { return audioItem.Name; } }
	public float audioTime { get; set; }
	public float clipLength { get { return subItem != null && subItem.Clip != null ? subItem.Clip.length : 0f; } }
	float _delay, _fade, _fadeLeft;
	bool _stopped;

	internal void Begin(AudioItem item, AudioCategory cat, AudioSubItem sub, float delay, float startTime)
	{
		audioItem = item; category = cat; subItem = sub; _delay = delay; audioTime = startTime;
		AudioController.playing.Add(this);
	}

	public void Stop(float fadeOut)
	{
		if (_stopped) return;
		if (fadeOut <= 0f) { Finish(); return; }
		if (_fade <= 0f) _fade = _fadeLeft = fadeOut;
	}

	void Finish()
	{
		_stopped = true;
		AudioController.playing.Remove(this);
		Destroy(gameObject);
	}

	void Update()
	{
		if (_stopped) return;
		float dt = Time.unscaledDeltaTime;
		if (_delay > 0f) { _delay -= dt; if (_delay > 0f) return; dt = -_delay; }
		audioTime += dt;
		if (_fade > 0f && (_fadeLeft -= dt) <= 0f) { Finish(); return; }
		if (audioTime >= clipLength)
		{
			if (audioItem.Loop && clipLength > 0f) audioTime %= clipLength; else Finish();
		}
	}

	void OnDestroy()
	{
		_stopped = true;
		AudioController.playing.Remove(this);
	}
}
