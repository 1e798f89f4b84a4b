/*
 * Gives response types shared error code, error text and Secret properties.
 */
namespace MesaUtilities
{
    public interface ICBAPIResponseSSOBase
    {
        int ErrorCode { get; set; }
        string ErrorText { get; set; }
        string Secret { get; set; }
    }
}
