/*
 * Enums for rate table change scope, kept default tables and version filtering.
 */
namespace MesaUtilities.RateTableModels
{
    public enum RateTableChangeOption
    {
        OnlyNew = 1,
        Unbilled = 2,
        Unposted = 3,
        Count = 4
    }

    public enum KeepOldDefaultRateTableOptions
    {
        None = 0,
        Matters = 1,
        Clients = 2
    }

    public enum RateTableVersionsFilter
    {
        None = 0,
        Past = 1,
        Future = 2,
        /// <summary>
        /// All is Past | Future, the value 3, so masking with Past or Future tests each bit.
        /// </summary>
        All = Past | Future
    }
}
