/*
 * Names the role a field plays in a list, with -1 invalid.
 */
namespace MesaUtilities
{
    public enum ListFieldType
    {
        Invalid = -1,
        Title = 0,
        SubTitle = 1,
        Sort = 2,
        GridColumn = 3,
        StandardGridColumn = 4
    }
}
