// Stand-in for UnityEngine.Mathf: float maths helpers with Unity's semantics (Round is banker's rounding; PerlinNoise in about 0..1).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Log(float f, float p) { return (float)Math.Log(f, p); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int v) { return Math.Abs(v); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Sign(float f) { return f >= 0 ? 1 : -1; }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return v < 0 ? 0 : v > 1 ? 1 : v; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float InverseLerp(float a, float b, float v) { return a != b ? Clamp01((v - a) / (b - a)) : 0; }
		public static float MoveTowards(float c, float t, float d) { return Math.Abs(t - c) <= d ? t : c + Sign(t - c) * d; }

		// Gradient noise on a unit lattice: smooth, 0.5 at integer points, about 0..1 elsewhere.
		static readonly int[] perm = MakePerm();
		static int[] MakePerm()
		{
			var p = new int[512];
			for (int i = 0; i < 256; i++) p[i] = i;
			uint s = 0x9E3779B9;
			for (int i = 255; i > 0; i--) { s = s * 1664525 + 1013904223; int j = (int)((s >> 8) % (uint)(i + 1)); int t = p[i]; p[i] = p[j]; p[j] = t; }
			for (int i = 0; i < 256; i++) p[i + 256] = p[i];
			return p;
		}
		static float Grad(int h, float x, float y)
		{
			switch (h & 7)
			{
				case 0: return x + y; case 1: return x - y; case 2: return -x + y; case 3: return -x - y;
				case 4: return x * 1.41421f; case 5: return -x * 1.41421f; case 6: return y * 1.41421f; default: return -y * 1.41421f;
			}
		}
		static float L(float a, float b, float t) { return a + (b - a) * t; }
		static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
		/// <summary>
		/// The permutation table is this stub's own shuffle, so the noise is smooth and 0.5 at
		/// integer points but does not give Unity's values for the same x and y; the final Clamp01
		/// also keeps results within 0..1, where Unity's may go slightly past either end.
		/// </summary>
		public static float PerlinNoise(float x, float y)
		{
			float fx = Floor(x), fy = Floor(y);
			int X = (int)((long)fx & 255), Y = (int)((long)fy & 255);
			x -= fx; y -= fy;
			float u = Fade(x), v = Fade(y);
			int a = perm[X] + Y, b = perm[X + 1] + Y;
			float n = L(L(Grad(perm[a], x, y), Grad(perm[b], x - 1, y), u), L(Grad(perm[a + 1], x, y - 1), Grad(perm[b + 1], x - 1, y - 1), u), v);
			return Clamp01(0.5f + n * 0.5f);
		}
	}
}
