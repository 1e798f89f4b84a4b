/*
 * Chooses AND or OR joining, numbered from 1 so that 0 matches neither.
 */
namespace MesaUtilities
{
    public enum MergeType
    {
        AND = 1,
        OR = 2
    }
}
