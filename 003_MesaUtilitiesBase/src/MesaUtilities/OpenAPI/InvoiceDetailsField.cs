/*
 * Gives the invoice field item types names taken from InvoiceFields. Some members are aliases that
 * share one value.
 */
namespace MesaUtilities
{
    /// <summary>
    /// Item types of the invoice (object type 30) fields
    /// </summary>
    public enum InvoiceDetailsField
    {
        Number = InvoiceFields.InvoiceNumber,
        StartDate = InvoiceFields.StartDate,
        EndDate = InvoiceFields.EndDate,
        Posted = InvoiceFields.IsPosted,
        Payments = InvoiceFields.Payments,
        Balance = InvoiceFields.Balance,
        Credits = InvoiceFields.Credits,
        /// <summary>
        /// FlatRate and IsFlatRate hold the same value, as do FixedPriceTotal/FlatRateFee,
        /// FixedTotalSummary/Notes and FixedTotalUseSummary/ShowSummary. Because of this,
        /// Enum.GetName or ToString may give either alias, and a switch cannot list both aliases of
        /// one pair as separate cases.
        /// </summary>
        FlatRate = InvoiceFields.ConvertedToFlatRate,
        IsFlatRate = InvoiceFields.ConvertedToFlatRate,
        Fees = InvoiceFields.FeeTotal,
        FixedPriceTotal = InvoiceFields.PostFlatRateFeeTotal,
        FlatRateFee = InvoiceFields.PostFlatRateFeeTotal,
        /// <summary>
        /// This name does not follow the constant it uses: FlatRateTotal is the post-flat-rate
        /// expense total.
        /// </summary>
        FlatRateTotal = InvoiceFields.PostFlatRateExpenseTotal,
        FixedTotalSummary = InvoiceFields.PostFlatRateSummary,
        Notes = InvoiceFields.PostFlatRateSummary,
        FixedTotalUseSummary = InvoiceFields.UseFlatRateSummary,
        ShowSummary = InvoiceFields.UseFlatRateSummary,
        EmailMessage = InvoiceFields.EmailMessage,
        TaxItem = InvoiceFields.TaxItem
    }
}
