using System;

namespace java.util
{
    /// <summary>
    /// java.util.Random: the same 48-bit linear congruential sequence for the same seed.
    /// </summary>
    public class JRandom
    {
        private const long MULTIPLIER = 0x5DEECE66DL;
        private const long ADDEND = 0xBL;
        private const long MASK = (1L << 48) - 1;

        private static readonly object lock_ = new object();
        private static long seedUniquifier_ = 8682522807148012L;

        private long seed_;

        /// <summary>
        /// Seeds from the clock, different for each instance.
        /// </summary>
        public JRandom() : this(NextUniquifier() ^ DateTime.UtcNow.Ticks)
        {
        }

        public JRandom(long seed)
        {
            seed_ = (seed ^ MULTIPLIER) & MASK;
        }

        private static long NextUniquifier()
        {
            lock (lock_) {
                seedUniquifier_ *= 1181783497276652981L;
                return seedUniquifier_;
            }
        }

        private int Next(int bits)
        {
            seed_ = (seed_ * MULTIPLIER + ADDEND) & MASK;
            return (int) ((ulong) seed_ >> (48 - bits));
        }

        /// <summary>
        /// Any int, all 2^32 values about equally likely.
        /// </summary>
        public int NextInt()
        {
            return Next(32);
        }

        /// <summary>
        /// An int from 0 up to, not including, <paramref name="bound"/> (which must be positive).
        /// </summary>
        public int NextInt(int bound)
        {
            if (bound <= 0) throw new ArgumentException("bound must be positive");
            if ((bound & -bound) == bound) return (int) ((bound * (long) Next(31)) >> 31);
            int bits, val;
            do {
                bits = Next(31);
                val = bits % bound;
            } while (bits - val + (bound - 1) < 0);
            return val;
        }

        /// <summary>
        /// Any long, made of two ints.
        /// </summary>
        public long NextLong()
        {
            return ((long) Next(32) << 32) + Next(32);
        }
    }
}
