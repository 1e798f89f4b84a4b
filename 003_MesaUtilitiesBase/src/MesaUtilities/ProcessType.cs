/*
 * Names notification process kinds, with -1 meaning unknown.
 */
namespace MesaUtilities
{
    public enum ProcessType
    {
        Unknown = -1,
        Office365Notification = 0,
        PreBillApprovalNotification = 1,
        DeletePreBillApprovalNotification = 2
    }
}
