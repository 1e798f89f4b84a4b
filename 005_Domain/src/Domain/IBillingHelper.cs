/*
 * Declares the billing operations contract: invoice status checks; saving line items, account
 * transactions, checks, vendor bill payments and trust bank transfers; building accounts
 * receivable report rows; and currency and product lookups. Each save method and WriteCheck take
 * an onlyValidate flag that defaults to false.
 */
namespace Domain
{
    using MesaUtilities;
    using Models;
    using InvoiceModels = MesaUtilities.InvoiceModels;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Interface to billing helper methods.
    /// </summary>
    public interface IBillingHelper
    {
        bool CheckInvoicePosted(Guid invoiceId);
        /// <summary>
        /// objectType defaults to 30 when the caller omits it.
        /// </summary>
        bool InvoiceChargesInterest(Guid invoiceId, int objectType = 30);
        bool IsSplitBillingEntry(Guid entryId);
        /// <summary>
        /// invoiceId must be passed, though it may be null; the other nullable ids default to null.
        /// </summary>
        CBObjectData SaveLineItem(Nullable<Guid> invoiceId,
            InvoiceModels.LineItemModel lineItem,
            Nullable<Guid> pausedCalcResultId = null,
            Nullable<Guid> vendorBillId = null,
            Nullable<Guid> checkGuid = null,
            bool onlyValidate = false);
        /// <summary>
        /// Takes two result-set ids as strings, paging values (startIndex, pageSize) with a row
        /// count for the view-by set, and endDate as a string.
        /// </summary>
        List<ARColumns> GetARReportRows(
            string invoicePaymentResultSetId,
            string viewByResultSetId,
            int viewByRowCount,
            int startIndex,
            int pageSize,
            int paymentClientType,
            int viewByObjectType,
            string viewMode,
            bool showDetails,
            string endDate,
            List<ARReportsConfig.ConfigValue> listOfTags,
            ARReportGridSettings gridSettings);
        string FormatARReportDetailColumnDataField(
                            string invoiceDetailFieldId,
                            string paymentDetailFieldId,
                            string creditDetailFieldId);

        /// <summary>
        /// Flat overload with every transaction value as a separate argument; creditAmount and
        /// debitAmount are both nullable, and the trailing options default to empty strings, nulls
        /// or false.
        /// </summary>
        CBObjectData SaveTransaction(
            Guid transactionId,
            string type,
            Nullable<Guid> matter,
            Nullable<Guid> invoice,
            DateTime date,
            Nullable<decimal> creditAmount,
            Nullable<decimal> debitAmount,
            string method,
            Nullable<Guid> contact,
            string notes,
            string payTo = "",
            Nullable<Guid> paymentId = null,
            Nullable<Guid> relatedTransactionId = null,
            string trustId = "",
            Nullable<Guid> checkGuid = null,
            Nullable<int> bankAccountId = null,
            string plaidTransactionId = "",
            Nullable<int> liabilityAccountId = null,
            bool isRetainerTrustAccount = false,
            bool allowTrustOverdraw = false,
            bool onlyValidate = false,
            Nullable<Guid> reversalOfId = null);

        /// <summary>
        /// Overload taking an AccountTransaction model in place of the separate values.
        /// </summary>
        CBObjectData SaveTransaction(
            AccountTransaction transaction,
            string notes,
            bool allowTrustOverdraw = false,
            bool onlyValidate = false);
        Guid SaveCheckObject(CheckObjectModel checkModel, bool onlyValidate = false);
        /// <summary>
        /// Reports problems through the errorMsg ref string and returns the payment object.
        /// </summary>
        VendorBillPayment SaveVendorBillPaymentWithLocks(VendorBillPayment pcObject,
                                                    ref string errorMsg,
                                                    bool doNotSaveCheck = false,
                                                    bool onlyValidate = false);

        /// <summary>
        /// Returns results only through out parameters: an error message and the ids of the check,
        /// the transaction and the saved vendor bill payment.
        /// </summary>
        void WriteCheck(
            CheckObjectModel checkModel,
            out string errorMessage,
            out Guid checkGuid,
            out Guid transactionId,
            out Guid savedVendorBillPaymentId,
            bool onlyValidate = false,
            bool doNotSaveVendorBillPayment = false,
            bool isDuplicateCheck = false);

        /// <summary>
        /// Takes the amount as a raw string and returns it as text.
        /// </summary>
        string OutputCurrencySentence(string rawnumber);
        string GetCurrencyNameForChecks();

        string GetCurrencySymbol();

        /// <summary>
        /// Each filter defaults to -1.
        /// </summary>
        List<ProductModel> GetProducts(
            int productType = -1,
            int expenseType = -1,
            int category = -1);

        TrustBankTransferViewModel GetTrustBankTransfer(Guid transferGuid);
        /// <summary>
        /// writeCheck defaults to true, while onlyValidate defaults to false.
        /// </summary>
        CBObjectData SaveTrustBankTransfer(
            TrustBankTransferSaveModel model,
            bool onlyValidate=false,
            bool writeCheck = true);
    }
}
