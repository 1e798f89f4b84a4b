/*
 * Numbers the four quarters 1 to 4, the same as their quarter numbers.
 */
namespace MesaUtilities
{
    public enum MatterMetricQuarters
    {
        Q1 = 1,
        Q2 = 2,
        Q3 = 3,
        Q4 = 4,
    }
}
