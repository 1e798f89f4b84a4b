/*
 * Negative values mark special cases, nonnegative values name control kinds, and 2 is skipped.
 */
namespace MesaUtilities
{
    public enum ItemCtrlType
    {
        Virtual = -3,
        Property = -2,
        Invalid = -1,
        Generic = 0,
        Memo = 1,
        Lookup = 3,
        Address = 4,
        Phone = 5,
        Email = 6
    }
}
