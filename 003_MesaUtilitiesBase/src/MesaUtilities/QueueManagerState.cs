namespace MesaUtilities
{
    /// <summary>
    /// Values are implicit, so NotInitialized is 0 and therefore the default state, and Paused is
    /// 3. Inserting members shifts the numbers.
    /// </summary>
    public enum QueueManagerState
    {
        /// <summary>
        /// Queue manager waiting for settings to allow it to attempt to process jobs
        /// in the Queued_Process Table.
        /// </summary>
        NotInitialized,

        /// <summary>
        /// Queue Manager is ready to check for jobs in the Queued_Process Table.
        /// </summary>
        Idle,

        /// <summary>
        /// Queue Manager is currently processing an item in the Queued_Process Table.
        /// </summary>
        Running,

        /// <summary>
        /// Queue Manager should not pickup anymore jobs, it will clear the current job
        /// and set it's state to Not Initialized.
        /// </summary>
        Paused
    }
}
