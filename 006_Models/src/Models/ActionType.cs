using System.Web;

namespace Models
{
    /// <summary>
    /// Defines available actions that user can perform on the grid - database table
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Custom is pinned at -1, so CreateNew is 0 and each later member counts up; inserting a
        /// member shifts every later value.
        /// </summary>
        Custom = -1,
        CreateNew,
        Edit,
        CreateNewLinked,
        Delete,
        Refresh,
        Complete,
        Reopen,
        GoBack,
        Security,
        FormLayout,
        ViewNotification,
        ActivityReminder,
        OpenReminders,
        ApprovePrebills,
        Stopwatch,
        StopwatchPlay,
        StopwatchPause,
        StopwatchStop,
        SelectMatter
    }
}
