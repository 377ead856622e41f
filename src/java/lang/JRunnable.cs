namespace java.lang
{
    /// <summary>
    /// A task that a <see cref="JThread"/> runs.
    /// </summary>
    public interface JRunnable
    {
        /// <summary>
        /// Does the task.
        /// </summary>
        void Run();
    }
}
