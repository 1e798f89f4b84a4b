/*
 * Tells a default product selection from an explicitly selected one.
 */
namespace MesaUtilities
{
    public enum ProductSelectionType
    {
        DEFAULT,
        SELECTED
    }
}
