/*
 * Chooses whether any or all conditions must hold, with -1 invalid.
 */
namespace MesaUtilities
{
    public enum LogicalOperator
    {
        Invalid = -1,
        Any = 0,
        All = 1
    }
}
