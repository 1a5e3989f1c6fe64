/*
 * A seeded 48-bit linear congruential generator. Next advances the state and returns its top bits,
 * and NextInt and NextDouble build their results from those bits, so equal seeds replay equal
 * sequences.
 */
namespace BJ
{
	using System;
	
	[Serializable]
	public class BJRandom
	{
		protected int count; // 随机次数
		
		private ulong seed;
		
		public BJRandom(ulong seed)
		{
			count =0;
			this.seed = (seed ^ 0x5DEECE66DUL) & ((1UL << 48) - 1);
		}
		
		public int NextInt(int n)
		{
			if (n <= 0)
			{
				throw new ArgumentException("n must be positive");
			}
			
			// A power-of-two n takes the top bits directly: for n=8, (8*v)>>31 keeps the top 3 of
			// v's 31 bits.
			if ((n & -n) == n) // i.e., n is a power of 2
				return (int)((n * (long)Next(31)) >> 31);
			
			long bits, val;
			do
			{
				bits = Next(31);
				val = bits % n;
			}
			while (bits - val + (n - 1) < 0);
			return (int)val;
		}
		
		public int GetRandNum()
		{
			return count;
		}
		
		public double NextDouble()
		{
			double i=unchecked((((long)Next(26) << 27) + Next(27))
			                   / (double)(1L << 53));
			count++;
			return i;
		}
		
		protected uint Next(int bits)
		{
			seed = (seed * 0x5DEECE66DUL + 0xBUL) & ((1UL << 48) - 1);
			return (uint)(seed >> (48 - bits));
		}
	}
}
