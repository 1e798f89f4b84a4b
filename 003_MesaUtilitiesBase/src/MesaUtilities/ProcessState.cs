/*
 * Negative values mark exception and cancel; 0 is running and 1 is complete.
 */
namespace MesaUtilities
{
    public enum ProcessState
    {
        Exception = -2,
        Cancelled = -1,
        Running = 0,
        Complete = 1,
        Unknown = 2
    }
}
