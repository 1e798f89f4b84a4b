/*
 * Names the outcome of a sync comparison: none, delete or edit.
 */
namespace MesaUtilities
{
    public enum O365SyncComparisonAction
    {
        NONE = 0,
        DELETE = 1,
        EDIT = 2
    }
}
