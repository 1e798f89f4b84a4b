/*
 * Names Plaid error categories, numbered from 0 in the order declared.
 */
namespace MesaUtilities
{
    public enum PlaidErrorType
    {
        INVALID_REQUEST,
        INVALID_INPUT,
        RATE_LIMIT_EXCEEDED,
        API_ERROR,
        ITEM_ERROR,
        INSTITUTION_ERROR
    }
}
