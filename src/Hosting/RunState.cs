namespace Hosting
{
    /// <summary>
    /// Run state
    /// </summary>
    public enum RunState
    {
        /// <summary>
        /// Values are explicit and not in declaration order; compare by name, not numeric rank.
        /// </summary>
        Ready = 7,
        Idle = 2,
        Busy = 4,
        Paused = 6,
        Stopped = 9,
        Waiting = 5,
        Failed = 11,
        /// <summary>
        /// The extended limit information class of a job object; the same value as Stopped.
        /// </summary>
        Limited = 9,
    }
}
