using System.Threading;

namespace java.lang
{
    /// <summary>
    /// A thread that runs a <see cref="JRunnable"/> or a delegate, on a background thread of its own.
    /// </summary>
    public class JThread
    {
        private readonly Thread thread_;

        /// <summary>
        /// Makes a thread that runs <paramref name="target"/>.Run().
        /// </summary>
        public JThread(JRunnable target) : this(new ThreadStart(target.Run))
        {
        }

        /// <summary>
        /// Makes a thread that runs <paramref name="start"/>.
        /// </summary>
        public JThread(ThreadStart start)
        {
            thread_ = new Thread(start);
            // Like a Java daemon thread, it does not keep the program alive.
            thread_.IsBackground = true;
        }

        /// <summary>
        /// Starts the thread.
        /// </summary>
        public void Start()
        {
            thread_.Start();
        }

        /// <summary>
        /// Wakes the thread out of a sleep or wait, where it gets a ThreadInterruptedException.
        /// </summary>
        public void Interrupt()
        {
            thread_.Interrupt();
        }

        /// <summary>
        /// Pauses the calling thread for the given milliseconds.
        /// </summary>
        public static void Sleep(long millis)
        {
            Thread.Sleep((int) millis);
        }

        /// <summary>
        /// Lets other threads run.
        /// </summary>
        public static void Yield()
        {
            Thread.Yield();
        }
    }
}
