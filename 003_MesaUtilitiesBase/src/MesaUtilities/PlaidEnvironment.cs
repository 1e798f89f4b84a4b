/*
 * Chooses the Plaid environment (sandbox, development or production), with -1 invalid.
 */
namespace MesaUtilities
{
    public enum PlaidMode
    {
        Invalid = -1,
        Sandbox = 0,
        Development = 1,
        Production = 2
    }
}
