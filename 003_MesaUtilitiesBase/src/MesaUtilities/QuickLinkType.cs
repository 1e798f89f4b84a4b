/*
 * Names quick link kinds, 1 to 6, with -1 invalid.
 */
namespace MesaUtilities
{
    public enum QuickLinkType
    {
        Invalid = -1,
        Home = 1,
        New = 2,
        Query = 3,
        Link = 4,
        Map = 5,
        TrustAccount = 6
    }
}
