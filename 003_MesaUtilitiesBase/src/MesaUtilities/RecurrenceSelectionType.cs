/*
 * Chooses none, a single occurrence or the whole series, numbered 0 to 2.
 */
namespace MesaUtilities
{
    public enum RecurrenceSelectionType
    {
        None,
        Occurrence,
        Series
    }
}
