/*
 * Ranks Kanban permissions upward from Read (1) to Admin (4), with 0 invalid.
 */
namespace MesaUtilities
{
    public enum KanbanPermissionLevel
    {
        Invalid = 0,
        Read = 1,
        Edit = 2,
        EditAndManageLists = 3,
        Admin = 4
    }
}
