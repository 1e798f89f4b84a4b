/*
 * Names the four create, read, update and delete operations, numbered 0 to 3.
 */
namespace MesaUtilities
{
    public enum MobileOperation
    {
        Create = 0,
        Read = 1,
        Update = 2,
        Delete = 3
    }
}
