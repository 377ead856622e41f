using System;

namespace java.lang
{
    /// <summary>
    /// java.lang.System.
    /// </summary>
    public static class JSystem
    {
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Copies <paramref name="length"/> elements; overlapping ranges of one array copy as if through a temporary.
        /// </summary>
        public static void Arraycopy(Array src, int srcPos, Array dest, int destPos, int length)
        {
            Array.Copy(src, srcPos, dest, destPos, length);
        }
    }
}
