/*
 * Chooses how a recurrence ends: never, after a count, or on a date.
 */
namespace MesaUtilities
{
    public enum RecurrenceEndType
    {
        Never = 1,
        Occurrences = 2,
        OnDate = 3
    }
}
