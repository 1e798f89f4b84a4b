/*
 * Names tagging kinds: none, or assigned users.
 */
namespace MesaUtilities
{
    public enum ObjectTaggingTypes
    {
        None = 0,
        AssignedUsers = 1
    }
}
