// Stand-in for UnityEngine.Random (a seedable xorshift generator; reading seed gives the current state, so saving and restoring it replays the sequence) and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Random
	{
		static uint state = (uint)Environment.TickCount | 1;
		public static int seed { get { return (int)state; } set { state = value == 0 ? 0x6C078965u : (uint)value; } }
		static uint Next() { state ^= state << 13; state ^= state >> 17; state ^= state << 5; return state; }
		public static float value { get { return (Next() & 0xFFFFFF) / (float)0xFFFFFF; } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		// Max exclusive; equal bounds give min.
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			long span = (long)max - min;
			return (int)(min + (span > 0 ? (long)(Next() % (ulong)span) : -(long)(Next() % (ulong)(-span))));
		}
	}

	public struct LayerMask
	{
		// Built-in layer names; the other numbers up to 31 are unnamed user layers.
		static readonly Dictionary<int, string> names = new Dictionary<int, string> { { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" } };
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
		public static string LayerToName(int layer) { string n; return names.TryGetValue(layer, out n) ? n : ""; }
		public static int NameToLayer(string name) { foreach (var kv in names) if (kv.Value == name) return kv.Key; return -1; }
		public static int GetMask(params string[] layers) { int m = 0; foreach (var n in layers) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}
}
