/*
 * Tells time line items from expense line items, with -1 invalid.
 */
namespace MesaUtilities
{
    public enum LineItemType
    {
        INVALID = -1,
        TIME = 0,
        EXPENSE = 1
    }
}
