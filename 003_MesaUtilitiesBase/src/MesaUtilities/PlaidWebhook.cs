namespace MesaUtilities
{
    /// <summary>
    /// Values are implicit, so INITIAL_UPDATE is 0 and each later member is one more. Inserting or
    /// reordering shifts every value after it, while parsing by name is unaffected.
    /// </summary>
    public enum PlaidWebhookCode
    {
        /// <summary>
        /// Fired when 30 days of transaction history has been pulled.
        /// </summary>
        INITIAL_UPDATE,
        /// <summary>
        /// Fired when a full 24 months of transaction history has been pulled.s
        /// </summary>
        HISTORICAL_UPDATE,
        /// <summary>
        /// Fired when new transactions data is available for Items. This webhook will also fire for accounts with no inflow or outflows.
        /// </summary>
        DEFAULT_UPDATE,
        /// <summary>
        /// Fired when transactions have been removed by the institution.
        /// </summary>
        TRANSACTIONS_REMOVED,
        /// <summary>
        /// Fired as notice that the webhook has been successfully updated.
        /// </summary>
        WEBHOOK_UPDATE_ACKNOWLEDGED,
        /// <summary>
        /// Fired when an Item has encountered an error.
        /// </summary>
        ERROR,
        /// <summary>
        /// Fired when a requested product on a new Item has been successfully cached and is ready for retrieval. This webhook is only sent for products that are not available instantly upon Item creation (currently only Income). For products that have been initialized with /transactions/refresh, the webhook corresponding to it's product (DEFAULT_UPDATE) will fire instead.
        /// </summary>
        PRODUCT_READY
    }
}
