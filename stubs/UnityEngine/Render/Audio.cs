// Stand-in for UnityEngine.AudioClip, AudioSource and MovieTexture: silent clips whose play position follows the game clock (scaled time).
using System;

namespace UnityEngine
{
	// A play position in seconds that runs with Time's scaled clock while playing; read lazily, so no per-frame work is needed.
	internal sealed class Playhead
	{
		double pos, anchor;
		bool running;
		static double Now { get { return Time.sTime; } }
		// Advances to now; past the end it wraps (loop) or stops and rewinds. Returns whether it is still running.
		internal bool Update(float length, bool loop, float rate)
		{
			if (!running) return false;
			double now = Now;
			if (now < anchor) anchor = now;
			pos += (now - anchor) * rate; anchor = now;
			if (pos >= length)
			{
				if (loop && length > 0) pos %= length;
				else { running = false; pos = 0; }
			}
			return running;
		}
		internal double Position(float length, bool loop, float rate) { Update(length, loop, rate); return pos; }
		internal void Seek(double p) { pos = p; anchor = Now; }
		internal void Start() { running = true; anchor = Now; }
		internal void Stop() { running = false; pos = 0; }
	}

	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? samples / (float)frequency : 0; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[NonSerialized] Playhead head = new Playhead();
		float Len { get { return m_Clip != null ? m_Clip.length : 0; } }
		public AudioClip clip { get { return m_Clip; } set { Stop(); m_Clip = value; } }
		// A source on an inactive object or disabled stops, as in Unity. Sources here play once, at normal speed.
		public bool isPlaying { get { if (!isActiveAndEnabled) head.Stop(); return head.Update(Len, false, 1); } }
		public float time { get { return (float)head.Position(Len, false, 1); } set { head.Seek(Mathf.Clamp(value, 0, Len)); } }
		public int timeSamples
		{
			get { return m_Clip != null ? (int)(time * m_Clip.frequency) : 0; }
			set { if (m_Clip != null) time = value / (float)m_Clip.frequency; }
		}
		// Plays from the current position (0 after Stop or the end); restarts if already playing.
		public void Play()
		{
			if (m_Clip == null || !isActiveAndEnabled) return;
			if (isPlaying) head.Seek(0);
			head.Start();
		}
		public void Stop() { head.Stop(); }
	}

	// A cutscene movie: its picture is blank and it lasts as long as its audio clip.
	public sealed class MovieTexture : Texture
	{
		readonly Playhead head = new Playhead();
		public MovieTexture(AudioClip audioClip) { this.audioClip = audioClip; name = audioClip != null ? audioClip.name : ""; }
		public AudioClip audioClip { get; private set; }
		public bool isReadyToPlay { get { return true; } }
		public bool loop { get; set; }
		public float duration { get { return audioClip != null ? audioClip.length : 0; } }
		public bool isPlaying { get { return head.Update(duration, loop, 1); } }
		public void Play() { if (!isPlaying) head.Start(); }
		public void Stop() { head.Stop(); }
	}
}
