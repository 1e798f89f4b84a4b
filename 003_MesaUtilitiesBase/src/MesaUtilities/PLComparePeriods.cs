/*
 * Chooses which period, if any, a profit and loss view compares against.
 */
namespace MesaUtilities
{
    public enum PLComparePeriods
    {
        None = 0,
        PreviousPeriod = 1,
        PreviousYear = 2,
        YearToDate = 3
    }
}
