/*
 * Status titles numbered 1 to 5; zero names no title.
 */
namespace MesaUtilities.VendorModels
{
    public enum AtAGlanceTitle
    {
        UNBILLED = 1,
        OVERDUE = 2,
        OPEN = 3,
        PAID = 4,
        UNPOSTED = 5
    }
}
