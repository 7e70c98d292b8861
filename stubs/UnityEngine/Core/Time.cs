// Stand-in for UnityEngine.Time: simulated clock advanced by EngineHost.Step (1/60 s of real time per frame).
namespace UnityEngine
{
	public static class Time
	{
		internal static float sTime, sDelta, sUnscaledTime, sUnscaledDelta, sFixedTime;
		internal static bool inFixed;
		public static float time { get { return inFixed ? sFixedTime : sTime; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : sDelta; } }
		public static float unscaledTime { get { return sUnscaledTime; } }
		public static float unscaledDeltaTime { get { return sUnscaledDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int frameCount { get; internal set; }
		public static int captureFramerate { get; set; }

		// One frame of 1/60 s real time; with captureFramerate set, game time steps by 1/captureFramerate as in Unity.
		internal static void Advance()
		{
			const float real = 1f / 60f;
			frameCount++;
			sUnscaledTime += real; sUnscaledDelta = real;
			float d = captureFramerate > 0 ? 1f / captureFramerate : real;
			if (d > maximumDeltaTime) d = maximumDeltaTime;
			sDelta = d * timeScale;
			sTime += sDelta;
		}
	}
}
