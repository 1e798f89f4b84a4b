/*
 * Gives request types a shared, readable and writable Secret string.
 */
namespace MesaUtilities
{
    public interface ICBAPIRequestSSOBase
    {
        string Secret { get; set; }
    }
}
