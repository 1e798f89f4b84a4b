/*
 * Tells a workstation from a server, with -1 for any other product type.
 */
namespace MesaUtilities
{
    public enum OSProductType
    {
        Other = -1,
        Workstation = 0,
        Server = 1
    }
}
