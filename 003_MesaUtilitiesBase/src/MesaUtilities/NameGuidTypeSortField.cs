/*
 * Chooses whether to sort by name or by guid.
 */
namespace MesaUtilities
{
    public enum NameGuidTypeSortField
    {
        Name = 0,
        Guid = 1
    }
}
