/*
 * Names which way a sync runs, to or from Office 365, with 0 invalid.
 */
namespace MesaUtilities
{
    public enum O365SyncDirection
    {
        INVALID = 0,
        CB_TO_O365 = 1,
        O365_TO_CB = 2
    }
}
