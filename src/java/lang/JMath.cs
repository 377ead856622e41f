namespace java.lang
{
    /// <summary>
    /// java.lang.Math.
    /// </summary>
    public static class JMath
    {
        /// <summary>
        /// Absolute value; as in Java, int.MinValue stays int.MinValue instead of throwing.
        /// </summary>
        public static int Abs(int a)
        {
            return a < 0 ? -a : a;
        }

        public static long Abs(long a)
        {
            return a < 0 ? -a : a;
        }

        public static float Abs(float a)
        {
            return System.Math.Abs(a);
        }
    }
}
