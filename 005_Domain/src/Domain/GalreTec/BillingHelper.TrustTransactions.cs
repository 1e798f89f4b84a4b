/*
 * Builds trust account transactions and reads vendor bill payment settings, each by passing one
 * request to _requestManager. The long SaveTransaction overload copies its separate arguments into
 * an AccountTransaction and calls the object overload. Both paths therefore reach the same
 * SaveTrustTransaction call. The notes and the overdraw and validate-only flags travel beside the
 * entity rather than inside it.
 */
using System;
using MesaUtilities;
using Models;

namespace Domain.GalreTec
{
    public partial class BillingHelper : IBillingHelper
    {
        #region Trust

        /// <summary>
        /// Saves an account (trust) transaction from its values; a transactionId of Guid.Empty creates a new one.
        /// </summary>
        public CBObjectData SaveTransaction(Guid transactionId, string type, Guid? matter, Guid? invoice, DateTime date, decimal? creditAmount, decimal? debitAmount,
            string method, Guid? contact, string notes, string payTo = "", Guid? paymentId = null, Guid? relatedTransactionId = null, string trustId = "",
            Guid? checkGuid = null, int? bankAccountId = null, string plaidTransactionId = "", int? liabilityAccountId = null, bool isRetainerTrustAccount = false,
            bool allowTrustOverdraw = false, bool onlyValidate = false, Guid? reversalOfId = null)
        {
            // Every argument maps to one property. trustId arrives as text and
            // NorleNiaBase.ParseInteger turns it into TrustAccountId, with -1 as its second
            // argument. transactionId is copied as given, so Guid.Empty reaches the server
            // unchanged.
            var transaction = new AccountTransaction
            {
                TransactionId = transactionId,
                TransactionType = type,
                MatterId = matter,
                InvoiceId = invoice,
                PostedDate = date,
                CreditAmount = creditAmount,
                DebitAmount = debitAmount,
                MethodType = method,
                ContactId = contact,
                PayTo = payTo,
                PaymentId = paymentId,
                RelatedTransactionId = relatedTransactionId,
                TrustAccountId = NorleNiaBase.ParseInteger(trustId, -1),
                TrustCheckGuid = checkGuid,
                BankAccountId = bankAccountId,
                PlaidTransactionId = plaidTransactionId,
                LiabilityAccountId = liabilityAccountId,
                IsRetainerTrustAccount = isRetainerTrustAccount,
                ReversalOf = reversalOfId
            };

            return SaveTransaction(transaction, notes, allowTrustOverdraw, onlyValidate);
        }

        /// <summary>
        /// Saves an account (trust) transaction through the server.
        /// </summary>
        public CBObjectData SaveTransaction(AccountTransaction transaction, string notes, bool allowTrustOverdraw = false, bool onlyValidate = false)
        {
            // No checks run here. Validation, overdraw rules and the validate-only mode are all
            // left to _requestManager, and its CBObjectData result is returned unchanged.
            return _requestManager.SaveTrustTransaction(transaction, notes, allowTrustOverdraw, onlyValidate);
        }

        #endregion

        #region VendorBills

        /// <summary>
        /// Gets the payment settings of a vendor (or the system's when no vendor is given).
        /// </summary>
        public PaymentSettings GetVendorBillPaymentSettings(Guid? objectId = null)
        {
            // A null objectId is passed straight through, so the choice between vendor and system
            // settings is made by _requestManager.
            return _requestManager.GetPaymentSettings(objectId);
        }

        #endregion
    }
}
