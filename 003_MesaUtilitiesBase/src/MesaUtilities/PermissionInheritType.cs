/*
 * Names the source a permission is inherited from, with -1 meaning none.
 */
namespace MesaUtilities
{
    public enum PermissionInheritType
    {
        None = -1,
        IsAdmin = 1,
        UserPermission = 2,
        LegacyPermission = 3,
        Value = 4
    }
}
