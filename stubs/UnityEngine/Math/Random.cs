// Stand-in for UnityEngine.Random (a seedable xorshift generator; reading seed gives the current state, so saving and restoring it replays the sequence) and LayerMask.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint state = (uint)Environment.TickCount | 1;
		public static int seed { get { return (int)state; } set { state = value == 0 ? 0x6C078965u : (uint)value; } }
		static uint Next() { state ^= state << 13; state ^= state >> 17; state ^= state << 5; return state; }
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
		int mask;
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
	}
}
