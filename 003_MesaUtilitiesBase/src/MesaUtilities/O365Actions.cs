/*
 * Names new, update and delete actions, with 0 invalid.
 */
namespace MesaUtilities
{
    public enum O365Actions
    {
        INVALID = 0,
        NEW = 1,
        UPDATE = 2,
        DELETE = 3
    }
}
