namespace java.util
{
    /// <summary>
    /// An instant, as milliseconds since 1970-01-01 UTC (java.util.Date).
    /// </summary>
    public class JDate
    {
        private long time_;

        /// <summary>
        /// Now.
        /// </summary>
        public JDate() : this(java.lang.JSystem.CurrentTimeMillis())
        {
        }

        public JDate(long time)
        {
            time_ = time;
        }

        public long GetTime()
        {
            return time_;
        }

        public void SetTime(long time)
        {
            time_ = time;
        }
    }
}
