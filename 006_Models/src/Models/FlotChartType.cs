/*
 * Enumerates chart kinds; UNKNOWN is -1 and the rest run 1 to 10, so a default 0 matches no
 * member.
 */
using System.Web;

namespace Models
{
    public enum FlotChartType
    {
        UNKNOWN = -1,
        BAR = 1,
        MULTI_BAR = 2,
        MULTI_BAR_H = 3,
        STRIP = 4,
        STACKED_LINE = 5,
        LINE = 6,
        PIE = 7,
        DONUT = 8,
        PYRAMID = 9,
        FUNNEL = 10
    }
}
