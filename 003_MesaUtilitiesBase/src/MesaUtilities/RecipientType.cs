/*
 * Names the mail recipient roles To, Cc, Bcc and From, numbered 1 to 4.
 */
namespace MesaUtilities
{
    public enum RecipientType
    {
        To = 1,
        Cc = 2,
        Bcc = 3,
        From = 4
    }
}
