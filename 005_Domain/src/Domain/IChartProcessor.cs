/*
 * Contract that turns a CBChartResponse into a chart model typed as object.
 */
using Models;

namespace Domain
{
    public interface IChartProcessor
    {
        object PrepareChartModel(CBChartResponse chartInformation);
    }
}
