/*
 * Names monthly, quarterly and yearly intervals as the values 1 to 3.
 */
namespace MesaUtilities
{
    public enum Interval
    {
        Monthly = 1,
        Quaterly = 2,
        Yearly = 3
    }
}
