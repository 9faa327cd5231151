using System;

namespace java.util
{
	public class JRandom
	{
		private const long MULTIPLIER = 0x5DEECE66DL;
		private const long MASK = (1L << 48) - 1;

		private long seed_;

		public JRandom() : this(DateTime.Now.Ticks)
		{
		}

		public JRandom(long seed)
		{
			SetSeed(seed);
		}

		public void SetSeed(long seed)
		{
			seed_ = (seed ^ MULTIPLIER) & MASK;
		}

		private int Next(int bits)
		{
			seed_ = (seed_ * MULTIPLIER + 0xBL) & MASK;
			return (int)((ulong)seed_ >> (48 - bits));
		}

		public int NextInt()
		{
			return Next(32);
		}

		public int NextInt(int n)
		{
			if ((n & -n) == n)
			{
				return (int)((n * (long)Next(31)) >> 31);
			}
			int bits, val;
			do
			{
				bits = Next(31);
				val = bits % n;
			}
			while (bits - val + (n - 1) < 0);
			return val;
		}

		public long NextLong()
		{
			return ((long)Next(32) << 32) + Next(32);
		}
	}
}
