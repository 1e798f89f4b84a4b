namespace MesaUtilities
{
    /// <summary>
    /// Queued is implicitly 0, so a new or default value is Queued, and Error is 3.
    /// </summary>
    public enum QueuedProcessStatus
    {
        /// <summary>
        /// Item is available to be processed.
        /// </summary>
        Queued,

        /// <summary>
        /// Item is being processed. No other process should try to process the job.
        /// </summary>
        Processing,

        /// <summary>
        /// The job is completed.
        /// </summary>
        Complete,

        /// <summary>
        /// An error occured while processing. This status should be set when a process returns a failure exception.
        /// </summary>
        Error
    }
}
