/*
 * Filters matter metrics by whether a budget exists, with 0 meaning all of them.
 */
namespace MesaUtilities
{
    public enum MatterMetricStatusFilter
    {
        All = 0,
        HasBudget = 1,
        MissingBudget = 2
    }
}
