/*
 * Classifies matter metric separators as general, total or other, with 0 invalid.
 */
namespace MesaUtilities
{
    public enum MatterMetricSeparatorType
    {
        Invalid = 0,
        General = 1,
        Total = 2,
        Other = 3
    }
}
