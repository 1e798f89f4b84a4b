/*
 * Names Plaid webhook categories, numbered from 0 in the order declared.
 */
namespace MesaUtilities
{
    public enum PlaidWebhookType
    {
        TRANSACTIONS,
        ITEM,
        INCOME
    }
}
