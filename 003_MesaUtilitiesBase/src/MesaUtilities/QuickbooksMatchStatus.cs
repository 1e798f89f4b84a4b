/*
 * Grades how a record matches its QuickBooks counterpart, with 0 invalid.
 */
namespace MesaUtilities
{
    public enum QuickbooksMatchStatus
    {
        Invalid = 0,
        None = 1,
        Missing = 2,
        Same = 3,
        Different = 4,
        Duplicate = 5
    }
}
