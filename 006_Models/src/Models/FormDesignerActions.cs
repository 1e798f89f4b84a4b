/*
 * Enumerates form layout edit actions 1 to 8; no member has the default value 0.
 */
namespace Models
{
    public enum FormDesignerActions
    {
        ClearCell = 1,
        InsertRowAfter = 2,
        InsertRowBefore = 3,
        InsertColumnAfter = 4,
        InsertColumnBefore = 5,
        DeleteRow = 6,
        DeleteColumn = 7,
        EditProperties  = 8
    }
}
