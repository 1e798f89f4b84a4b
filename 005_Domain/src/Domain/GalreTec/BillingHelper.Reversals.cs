/*
 * Creates reversing entries for customer payments, vendor bill payments, trust bank transfers and
 * refunds, alongside billing helpers for balance checks, trust transfer loading, bulk field
 * updates and interest checks. Each reversal gets the original's data, negates its amounts, clears
 * ids so the save makes a new record, and sets ReversalOf to the original. It then saves the
 * reversal and writes the new id back onto a field of the original through _requestManager. The
 * two payment reversals also reload the original afterwards and mark its distributions as manually
 * allocated, so a later save keeps their allocations. The payment and refund reversals throw an
 * exception carrying the save's error message when that message is not empty.
 */
namespace Domain.GalreTec
{
    using MesaUtilities;
    using MesaUtilities.VendorModels;
    using Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class BillingHelper : IBillingHelper
    {

        /// <summary>
        /// Turns the passed payment into its own reversal in place: the caller's object ends up
        /// with cleared ids and negated amounts, so it no longer describes the original after the
        /// call. reverseConvFee chooses whether the convenience fee and its tax are reversed too or
        /// left out of the reversal. billableObjectField is used only when reloading the original
        /// at the end. Returns the id of the saved reversal.
        /// </summary>
        public Guid MakeReversePayment(PaymentCredit payment, int billableObjectField, bool reverseConvFee)
        {
            // Every negation below multiplies by this value, so amounts in the reversal are the
            // originals with their sign flipped.
            int minusOne = -1;

            // The original id is captured before Id is cleared; it becomes ReversalOf and is used
            // to link and reload the original after the save.
            var paymentId = payment.Id;
            // The type name is fetched only to word the error message below.
            var paymentName = _requestManager.GetObjectTypeName(48, false);
            // A payment with any refunded amount cannot be reversed; this check runs before any
            // field is changed, so the object is left untouched when it throws.
            if (payment.RefundedAmount > 0)
            {
                throw new Exception(string.Format("The {0} cannot be reversed because it has a refunded amount", paymentName));
            }

            // An empty Id makes the save create a new record rather than overwrite the original.
            payment.Id = Guid.Empty;
            if (reverseConvFee)
            {
                // Fee reversed: all three amounts are negated. Example: Amount 105, fee 4 and fee
                // tax 1 become -105, -4 and -1.
                payment.Amount *= minusOne;
                payment.ConvenienceFee *= minusOne;
                payment.ConvenienceFeeTax *= minusOne;
            }
            else
            {
                // Fee not reversed: the fee and its tax are taken out before negating, so the same
                // example gives Amount -(105 - 4 - 1) = -100, and the fee fields are zeroed with
                // their account ids set to -1.
                payment.Amount = minusOne * (payment.Amount - payment.ConvenienceFee - payment.ConvenienceFeeTax);
                payment.ConvenienceFee = 0;
                payment.ConvenienceFeeAccountId = -1;
                payment.ConvenienceFeeTax = 0;
                payment.ConvenienceFeeTaxAccountId = -1;
            }

            payment.ReversalOf = paymentId;

            //38447: Set TrustAccountId to -4 when the PaymentCreditTypeCategory is TrustBankTransfer
            //... AND the payment was for a transfer (and not a deposit)
            if ((payment.PaymentCreditTypeCategory == PaymentTypeCategories.TrustBankTransfer) && (payment.TrustBankTransferId != null) && (payment.TrustBankTransferId != Guid.Empty))
            {
                // This runs before the deposit check below, so a transfer payment keeps AccountId
                // at -4 and is never matched by that check, which looks only for -1.
                payment.AccountId = -4;
            }

            //36426: "AccountId" for payment is -1 when created by deposit. Should be setting this to LedgerAccount from the deposit
            if ((payment.AccountId == -1) && (payment.DepositId != Guid.Empty))
            {
                // -999 marks that no account was found; unless the lookup yields another value,
                // AccountId stays at -1.
                int accountId = -999;
                //Get the LedgerAccount for the deposit and set it as the AccountId
                var request = new ObjectListRequest
                {
                    ObjectIds = new List<Guid> { payment.DepositId },
                    ObjectType = 71,
                    StartIndex = 1,
                    PageSize = 1,
                    Fields = new List<int> { 7103 }
                };
                // Reads field 7103 of the deposit, fetched as object type 71, one record only.
                var result = _requestManager.ObjectListRequest(request);
                if ((result != null) && (!NorleNiaBase.CollectionIsNullOrEmpty(result.Objects)))
                {
                    accountId = NorleNiaBase.ParseInteger(result.Objects[0].GetDataValue(7103), accountId);
                }
                if (accountId != -999)
                {
                    payment.AccountId = accountId;
                }
            }

            if (string.IsNullOrEmpty(payment.PaymentCreditType))
            {
                payment.PaymentCreditType = "Other";
                //52932-">The following error was encountered:<br>Arithmetic operation resulted in an overflow.<br>-<br>Data item PaymentCreditTypeCategory value '200000' cannot be converted to an enumerated value." when reversing a payment
                //Default the type category to 1 (Primary), since it might have been left as the 200k if the payment type was blank
                payment.PaymentCreditTypeCategory = PaymentTypeCategories.Primary;
            }

            // Each distribution becomes a new, negated one, and its allocations are negated too,
            // so distribution and allocation totals still match with the opposite sign.
            foreach (var distribution in payment.Distributions)
            {
                if (!distribution.IsManuallyAllocated)
                {
                    //... if not IsManuallyAllocated, then Distribution.Allocations won't get filled in, so let's fill in the Allocations
                    var retDist = _requestManager.GetPaymentDistribution(distribution.Id);
                    distribution.Allocations = retDist.Allocations;
                }
                foreach (var al in distribution.Allocations)
                {
                    al.Id = Guid.Empty;
                    al.PaymentDistributionId = Guid.Empty;
                    al.Amount = al.Amount * minusOne;
                }

                // Clearing both ids and marking the distribution manual with SkipAutoAllocation
                // makes the save write these copied allocations. The distribution is dated today
                // and unlocked whatever the original's state was.
                distribution.Id = Guid.Empty;
                distribution.PaymentCreditId = Guid.Empty;
                distribution.Amount *= minusOne;
                distribution.IsManuallyAllocated = true;
                distribution.UpdateAllocations = true;
                distribution.SkipAutoAllocation = true;
                distribution.DistributionDate = DateTime.Today;
                distribution.IsLocked = false;
                distribution.TaxAllocation *= minusOne;
                distribution.InterestAllocation *= minusOne;
            }

            // Unallocated entries are negated and re-dated today the same way; a null Id makes
            // each one new.
            foreach (var unallocated in payment.PaymentsUnallocated)
            {
                unallocated.Id = null;
                unallocated.Amount *= minusOne;
                unallocated.PaymentId = Guid.Empty;
                unallocated.EntryDate = DateTime.Today;

                // alreadyDistributed turns true when any distribution of the entry has a partner
                // whose amount is its exact negation, such as 50 and -50. A distribution of amount
                // 0 matches itself. When the flag is set, none of the entry's distributions are
                // copied.
                bool alreadyDistributed = false;
                foreach (var dist in unallocated.Distributions)
                {
                    if (unallocated.Distributions.Any(otherDist => (otherDist.Amount == (minusOne * dist.Amount))))
                    {
                        alreadyDistributed = true;
                        break;
                    }
                }
                if (!alreadyDistributed)
                {
                    // Otherwise each distribution is negated like those above and appended to
                    // payment.Distributions, so it is saved among the reversal's main
                    // distributions.
                    foreach (var distribution in unallocated.Distributions)
                    {
                        if (!distribution.IsManuallyAllocated)
                        {
                            //if not IsManuallyAllocated, then Distribution.Allocations won't get filled in, so let's fill in the Allocations
                            var retDist = _requestManager.GetPaymentDistribution(distribution.Id);
                            distribution.Allocations = retDist.Allocations;
                        }
                        foreach (var al in distribution.Allocations)
                        {
                            al.Id = Guid.Empty;
                            al.PaymentDistributionId = Guid.Empty;
                            al.Amount *= minusOne;
                        }
                        distribution.Id = Guid.Empty;
                        distribution.PaymentCreditId = Guid.Empty;
                        distribution.Amount *= minusOne;
                        distribution.IsManuallyAllocated = true;
                        distribution.UpdateAllocations = true;
                        distribution.DistributionDate = DateTime.Today;
                        distribution.IsLocked = false;
                        distribution.TaxAllocation *= minusOne;
                        distribution.InterestAllocation *= minusOne;
                        payment.Distributions.Add(distribution);
                    }
                }
            }

            string errMessage = string.Empty;
            // The reversal is saved before anything on the original is touched, so a failed save
            // throws here and leaves the original unlinked.
            var reversedPmtId = SavePaymentCredit(payment, ref errMessage, true, false);
            if (errMessage != string.Empty)
            {
                throw new Exception(errMessage);
            }

            CBKeyValuePairCollection kvPairs = new CBKeyValuePairCollection();

            CBObjectInfo objInfo = new CBObjectInfo();
            objInfo.ObjectType = 48;
            objInfo.ObjectId = paymentId.ToString();
            // Writes the new reversal's id into field 4901 of the original record, object type 48.
            kvPairs.Add(new CBKeyValuePair() { Key = NorleNiaBase.GetFieldId((int)objInfo.ObjectType, 4901), Value = reversedPmtId.ToString() });

            _requestManager.SaveObject(objInfo, kvPairs, false);

            //2021-07-22: Payment Allocations shouldn't be auto-allocated the next time they're saved
            PaymentCredit pmtObj = _requestManager.GetPayment(paymentId, billableObjectField);
            pmtObj.ReversalId = reversedPmtId;

            //2021-08-02: TK 52669: Allocations shouldn't be auto-allocated the next time they're saved
            foreach (var pcd in pmtObj.Distributions)
            {
                // For distributions that were not manual, the stored allocations are loaded before
                // they are flagged manual, so saving them keeps the existing allocation rather
                // than an empty list.
                if (!pcd.IsManuallyAllocated)
                {
                    var retDist = _requestManager.GetPaymentDistribution(pcd.Id);
                    pcd.Allocations = retDist.Allocations;
                }
                pcd.IsManuallyAllocated = true;
                pcd.UpdateAllocations = true;
                pcd.SkipAutoAllocation = true;
            }
            foreach (var pu in pmtObj.PaymentsUnallocated)
            {
                foreach (var pcd in pu.Distributions)
                {
                    if (!pcd.IsManuallyAllocated)
                    {
                        //... if not IsManuallyAllocated, then Distribution.Allocations won't get filled in, so let's fill in the Allocations
                        var retDist = _requestManager.GetPaymentDistribution(pcd.Id);
                        pcd.Allocations = retDist.Allocations;
                    }
                    pcd.IsManuallyAllocated = true;
                    pcd.UpdateAllocations = true;
                    pcd.SkipAutoAllocation = true;
                }
            }
            // Only non-empty collections are sent; SavePaymentUnallocatedByPayment receives the
            // whole reloaded payment, including the ReversalId set above.
            if (pmtObj.Distributions.Count > 0)
            {
                _requestManager.SavePaymentDistributionAllocations(pmtObj.Distributions.ToArray());
            }
            if (pmtObj.PaymentsUnallocated.Count > 0)
            {
                _requestManager.SavePaymentUnallocatedByPayment(pmtObj, true);
            }

            return reversedPmtId;
        }

        /// <summary>
        /// Builds and saves a reversal of a vendor bill payment dated voidDate. With onlyValidate
        /// true, the reversal save and the link on the original run in validation mode, and the
        /// allocation saves at the end are skipped. The original is loaded here, so no caller
        /// object is changed.
        /// </summary>
        public Guid CreateVendorBillPaymentForVoidCheck(Guid originalPaymentId, DateTime voidDate, bool onlyValidate = false)
        {
            int minusOne = -1;
            VendorBillPayment payment = _requestManager.GetVendorBillPayment(originalPaymentId);

            payment.Id = Guid.Empty;
            payment.Amount *= minusOne;
            payment.ReversalOf = originalPaymentId;
            // The note uses the original DateReceived before the next line overwrites it with
            // voidDate, so these two lines must stay in this order.
            payment.Notes = "Reversal of Payment received on " + payment.DateReceived.ToShortDateString();
            payment.DateReceived = voidDate;
            // The reversal is tied to neither the original check nor its Plaid transaction.
            payment.CheckId = Guid.Empty;
            payment.PlaidTransactionId = string.Empty;

            if (string.IsNullOrEmpty(payment.VendorBillPaymentType))
            {
                payment.VendorBillPaymentType = "Other";
            }

            // Distributions and unallocated entries are negated as in MakeReversePayment, with
            // TaxAllocation negated and no interest allocation handled here.
            foreach (var distribution in payment.Distributions)
            {
                if (!distribution.IsManuallyAllocated)
                {
                    //... if not IsManuallyAllocated, then Distribution.Allocations won't get filled in, so let's fill in the Allocations
                    var retDist = _requestManager.GetVendorBillPaymentDistribution(distribution.Id);
                    distribution.Allocations = retDist.Allocations;
                }
                foreach (var al in distribution.Allocations)
                {
                    al.Id = Guid.Empty;
                    al.PaymentDistributionId = Guid.Empty;
                    al.Amount = al.Amount * minusOne;
                }

                distribution.Id = Guid.Empty;
                distribution.VendorBillPaymentId = Guid.Empty;
                distribution.Amount *= minusOne;
                distribution.TaxAllocation *= minusOne;
                distribution.IsManuallyAllocated = true;
                distribution.UpdateAllocations = true;
                distribution.SkipAutoAllocation = true;
                distribution.DistributionDate = DateTime.Today;
            }

            foreach (var unallocated in payment.VendorBillPaymentsUnallocated)
            {
                unallocated.Id = null;
                unallocated.Amount *= minusOne;
                unallocated.PaymentId = Guid.Empty;
                unallocated.EntryDate = DateTime.Today;

                // Same pairing check as in MakeReversePayment: an entry that holds a distribution
                // whose negation is also present has none of its distributions copied.
                bool alreadyDistributed = false;
                foreach (var dist in unallocated.Distributions)
                {
                    if (unallocated.Distributions.Any(otherDist => (otherDist.Amount == (minusOne * dist.Amount))))
                    {
                        alreadyDistributed = true;
                        break;
                    }
                }
                if (!alreadyDistributed)
                {
                    foreach (var distribution in unallocated.Distributions)
                    {
                        if (!distribution.IsManuallyAllocated)
                        {
                            //if not IsManuallyAllocated, then Distribution.Allocations won't get filled in, so let's fill in the Allocations
                            var retDist = _requestManager.GetVendorBillPaymentDistribution(distribution.Id);
                            distribution.Allocations = retDist.Allocations;
                        }
                        foreach (var al in distribution.Allocations)
                        {
                            al.Id = Guid.Empty;
                            al.PaymentDistributionId = Guid.Empty;
                            al.Amount *= minusOne;
                        }
                        distribution.Id = Guid.Empty;
                        distribution.VendorBillPaymentId = Guid.Empty;
                        distribution.Amount *= minusOne;
                        distribution.TaxAllocation *= minusOne;
                        distribution.IsManuallyAllocated = true;
                        distribution.UpdateAllocations = true;
                        distribution.DistributionDate = DateTime.Today;
                        payment.Distributions.Add(distribution);
                    }
                }
            }

            string errMessage = string.Empty;
            // The save returns the reversal object; its Id is the value that gets linked to the
            // original and returned.
            var reversedVendorBillPmt = SaveVendorBillPaymentWithLocks(payment, ref errMessage, true, onlyValidate);
            if (errMessage != string.Empty)
            {
                throw new Exception(errMessage);
            }

            Guid reversedVendorBillPaymentId = reversedVendorBillPmt.Id;
            CBKeyValuePairCollection kvPairs = new CBKeyValuePairCollection();

            CBObjectInfo objInfo = new CBObjectInfo();
            objInfo.ObjectType = 57;
            objInfo.ObjectId = originalPaymentId.ToString();
            // Field 5706 of the original, object type 57, gets the reversal's id; this call also
            // passes onlyValidate through.
            kvPairs.Add(new CBKeyValuePair() { Key = NorleNiaBase.GetFieldId((int)objInfo.ObjectType, 5706), Value = reversedVendorBillPaymentId.ToString() });

            _requestManager.SaveObject(objInfo, kvPairs, false, null, null, onlyValidate);

            //2021-07-22: Payment Allocations shouldn't be auto-allocated the next time they're saved
            VendorBillPayment pmtObj = _requestManager.GetVendorBillPayment(originalPaymentId);
            pmtObj.ReversalId = reversedVendorBillPaymentId;

            foreach (var pcd in pmtObj.Distributions)
            {
                if (!pcd.IsManuallyAllocated)
                {
                    var retDist = _requestManager.GetVendorBillPaymentDistribution(pcd.Id);
                    pcd.Allocations = retDist.Allocations;
                }
                pcd.IsManuallyAllocated = true;
                pcd.UpdateAllocations = true;
                pcd.SkipAutoAllocation = true;
            }
            foreach (var pu in pmtObj.VendorBillPaymentsUnallocated)
            {
                foreach (var pcd in pu.Distributions)
                {
                    if (!pcd.IsManuallyAllocated)
                    {
                        //... if not IsManuallyAllocated, then Distribution.Allocations won't get filled in, so let's fill in the Allocations
                        var retDist = _requestManager.GetVendorBillPaymentDistribution(pcd.Id);
                        pcd.Allocations = retDist.Allocations;
                    }
                    pcd.IsManuallyAllocated = true;
                    pcd.UpdateAllocations = true;
                    pcd.SkipAutoAllocation = true;
                }
            }

            // In validation mode nothing further is written.
            if (!onlyValidate)
            {
                if (pmtObj.Distributions.Count > 0)
                {
                    _requestManager.SaveVendorBillPaymentAllocations(pmtObj.Distributions.ToArray());
                }
                if (pmtObj.VendorBillPaymentsUnallocated.Count > 0)
                {
                    SaveVendorBillPaymentUnallocated(pmtObj, true);
                }
            }

            return reversedVendorBillPaymentId;
        }

        /// <summary>
        /// Reverses a trust bank transfer by saving a new transfer dated voidDate with the negated
        /// amount and the original's accounts, operation, transaction ids, reference and payment
        /// type. It then records the new id on the original. If the save returns null, Guid.Empty
        /// is written to the original and returned.
        /// </summary>
        public Guid CreateTrustBankTransferForVoidCheck(Guid originalTrustBankTransferId, DateTime voidDate, bool onlyValidate = false)
        {
            // The account ids come back as strings, with an empty string where the stored id was
            // zero; each is parsed below with -1 passed as the default.
            TrustBankTransferViewModel originalTransfer = this.GetTrustBankTransfer(originalTrustBankTransferId);
            TrustBankTransferSaveModel model = new TrustBankTransferSaveModel
            {
                AccountId = NorleNiaBase.ParseInteger(originalTransfer.ToAccountId, -1),
                TrustBankAccountId = NorleNiaBase.ParseInteger(originalTransfer.TrustBankAccountId, -1),
                LiabilityAccountId = NorleNiaBase.ParseInteger(originalTransfer.LiabilityAccountId, -1),
                OperatingAccountId = NorleNiaBase.ParseInteger(originalTransfer.OperatingAccountId, -1),
                Operation = originalTransfer.ExistingOperation,
                Amount = originalTransfer.Amount * (-1),
                TransferDate = voidDate,
                TransactionIds = originalTransfer.Transactions.Select(t => t.TransactionId).ToList(),
                ReferenceNumber = originalTransfer.ReferenceNumber,
                PaymentType = originalTransfer.PaymentType,
                PlaidTransactionId = originalTransfer.PlaidTransactionId,
                ToBePrinted = false,
                ReversalOf = originalTransfer.TransferId
            };

            var tbtName = _requestManager.GetObjectTypeName(72, false);
            // The memo names the object type and the original's TransferDate, a short date string.
            // When the original has a memo, it is appended after "Original memo:".
            var checkMemo = $"Reversal of {tbtName} dated {originalTransfer.TransferDate}";
            if (string.IsNullOrEmpty(originalTransfer.CheckMemo))
            {
                model.CheckMemo = checkMemo;
            }
            else
            {
                model.CheckMemo = $"{checkMemo}. Original memo: {originalTransfer.CheckMemo}";
            }

            // writeCheck is passed as false here, while the public SaveTrustBankTransfer defaults
            // it to true.
            var saveResponse = this.SaveTrustBankTransfer(model, onlyValidate, false);
            var reversedTrustBankTransferId = saveResponse != null ? NorleNiaBase.ParseGuid(saveResponse.ID) : Guid.Empty;

            // Field 7211 of the original holds the reversal id; GetTrustBankTransfer reads the
            // same field back as ReversalId.
            CBKeyValuePair[] kvpair = new [] {new CBKeyValuePair(NorleNiaBase.GetFieldId(72, 7211), reversedTrustBankTransferId.ToString())};
            _requestManager.SaveObject(originalTransfer.TransferId, 72, kvpair, onlyValidate);

            return reversedTrustBankTransferId;
        }

        /// <summary>
        /// Reverses a refund by building a new one dated voidDate with negated refund and
        /// distribution amounts. It keeps the original's client, billable object, account and
        /// Payments. A non-empty error message from SaveRefund throws before the original is
        /// linked.
        /// </summary>
        public Guid CreateRefundForVoidCheck(Guid originalRefundId, DateTime voidDate, bool onlyValidate = false)
        {
            var originalRefund = _requestManager.GetRefund(originalRefundId);
            var distributions = new List<RefundDistribution>();
            foreach (var dist in originalRefund.Distributions)
            {
                // Each distribution keeps its UnallocatedId, so a distribution of 30 becomes -30
                // against the same unallocated entry.
                distributions.Add(new RefundDistribution()
                {
                    Amount = dist.Amount * (-1),
                    UnallocatedId = dist.UnallocatedId
                });
            }
            Refund refund = new Refund()
            {
                RefundAmount = originalRefund.RefundAmount * (-1),
                RefundDate = voidDate,
                ClientId = originalRefund.ClientId,
                ClientName = originalRefund.ClientName,
                BillableObjectId = originalRefund.BillableObjectId,
                BillableObjectName = originalRefund.BillableObjectName,
                RefundType = originalRefund.RefundType,
                AccountId = originalRefund.AccountId,
                HasBankAccount = originalRefund.HasBankAccount,
                ReferenceNumber = originalRefund.ReferenceNumber,
                Notes = "Reversal of " + originalRefund.RefundName,
                Distributions = distributions,
                Payments = originalRefund.Payments,
                ReversalOf = originalRefund.RefundId
            };
            string errMessage = string.Empty;
            var reversedRefund = _requestManager.SaveRefund(refund, onlyValidate, out errMessage, true);
            if (errMessage != string.Empty)
            {
                throw new Exception(errMessage);
            }

            var reversedRefundId = reversedRefund.RefundId;
            // Field 5112 of the original, object type 51, receives the reversal id, in validation
            // mode when onlyValidate is set.
            CBKeyValuePair[] kvpair = new[] { new CBKeyValuePair(NorleNiaBase.GetFieldId(51, 5112), reversedRefundId.ToString()) };
            _requestManager.SaveObject(originalRefundId, 51, kvpair, onlyValidate);

            return reversedRefundId;
        }

        /// <summary>
        /// Empty ids are ignored; otherwise the id is wrapped in a one-item list for the list
        /// overload.
        /// </summary>
        public void EnsurePaymentCreditsInBalance(Guid pcObjectId)
        {
            if (pcObjectId != Guid.Empty)
            {
                this.EnsurePaymentCreditsInBalance(new List<Guid> { pcObjectId });
            }
        }

        /// <summary>
        /// An empty list makes no call to _requestManager.
        /// </summary>
        public void EnsurePaymentCreditsInBalance(List<Guid> pcObjectIds)
        {
            if (pcObjectIds.Count > 0)
            {
                _requestManager.EnsurePaymentCreditsInBalance(pcObjectIds);
            }
        }

        /// <summary>
        /// Works like the payment version but for vendor bill payments, passing null as the second
        /// argument.
        /// </summary>
        public void EnsureVendorBillPaymentCreditsInBalance(List<Guid> pcObjectIds)
        {
            if (pcObjectIds.Count > 0)
            {
                _requestManager.EnsureVendorBillPaymentCreditsInBalance(pcObjectIds, null);
            }
        }

        public void EnsureVendorBillPaymentCreditsInBalance(Guid pcObjectId)
        {
            // Empty ids are ignored, as in EnsurePaymentCreditsInBalance.
            if (pcObjectId != Guid.Empty)
            {
                this.EnsureVendorBillPaymentCreditsInBalance(new List<Guid> { pcObjectId });
            }
        }

        /// <summary>
        /// Loads a trust bank transfer into a view model. An id that is not of object type 72 is
        /// treated as empty, so the model comes back with only the account list and closing date
        /// filled in. When the record cannot be read, Success is false and an error message is set.
        /// The Plaid transaction id is looked up only when a transfer was found.
        /// </summary>
        public TrustBankTransferViewModel GetTrustBankTransfer(Guid transferGuid)
        {
            TrustBankTransferViewModel model = new TrustBankTransferViewModel();
            if (_requestManager.GetObjectType(transferGuid) != 72)
            {
                transferGuid = Guid.Empty;
            }
            var acctsCBK = _requestManager.GetAccountsAsCBKeyValuePairs(new int[] { -1, -2 });
            model.AccountsList = acctsCBK;
            model.TransferId = transferGuid;
            // ClosingDate stays null when the setting is empty.
            var closeDateStr = _requestManager.GetServerSetting("ClosingDate");
            if (!string.IsNullOrEmpty(closeDateStr))
            {
                model.ClosingDate = NorleNiaBase.ParseDate(closeDateStr);
            }
            else
            {
                model.ClosingDate = null;
            }

            if (transferGuid != Guid.Empty)
            {
                // Fields are read back below by id, so their order in this list doesn't matter;
                // each field read below appears in the list.
                var request = new ObjectListRequest
                {
                    ObjectIds = new List<Guid> { transferGuid },
                    ObjectType = 72,
                    StartIndex = 1,
                    PageSize = 1,
                    Fields = new List<int> { 7201, 7202, 7203, 7204, 7205, 7206, 7209, 7210, 7208, 7207, 7271, 7261, 6112, 1211, 7212, 7211 }
                };
                var result = _requestManager.ObjectListRequest(request);
                if ((result != null) && (!NorleNiaBase.CollectionIsNullOrEmpty(result.Objects)))
                {
                    var obj = result.Objects[0];
                    model.Amount = NorleNiaBase.ParseDecimal(obj.GetDataValue(7201), 0);
                    // Account ids are kept as strings: a value that parses to 0 becomes an empty
                    // string, so "15" stays "15" and "0" becomes "".
                    model.FromAccountId = NorleNiaBase.ParseInteger(obj.GetDataValue(7202), 0) == 0 ? "" : NorleNiaBase.ParseInteger(obj.GetDataValue(7202), 0).ToString();
                    model.ToAccountId = NorleNiaBase.ParseInteger(obj.GetDataValue(7203), 0) == 0 ? "" : NorleNiaBase.ParseInteger(obj.GetDataValue(7203), 0).ToString();
                    // TransferDate is kept as a short date string, which
                    // CreateTrustBankTransferForVoidCheck puts into the reversal memo.
                    model.TransferDate = NorleNiaBase.ParseDate(obj.GetDataValue(7204)).ToShortDateString();
                    model.TrustBankAccountId = NorleNiaBase.ParseInteger(obj.GetDataValue(7205), 0) == 0 ? "" : NorleNiaBase.ParseInteger(obj.GetDataValue(7205), 0).ToString();
                    model.ExistingOperation = NorleNiaBase.ParseString(obj.GetDataValue(7206), false);
                    model.ReferenceNumber = NorleNiaBase.ParseString(obj.GetDataValue(7209), false);
                    model.PaymentType = NorleNiaBase.ParseString(obj.GetDataValue(7210), false);
                    model.OperatingAccountId = NorleNiaBase.ParseInteger(obj.GetDataValue(7208), 0) == 0 ? "" : NorleNiaBase.ParseInteger(obj.GetDataValue(7208), 0).ToString();
                    model.LiabilityAccountId = NorleNiaBase.ParseInteger(obj.GetDataValue(7207), 0) == 0 ? "" : NorleNiaBase.ParseInteger(obj.GetDataValue(7207), 0).ToString();
                    model.DepositId = NorleNiaBase.ParseGuid(obj.GetDataValue(7271));
                    model.CheckId = NorleNiaBase.ParseGuid(obj.GetDataValue(7261));
                    model.ToBePrinted = NorleNiaBase.ParseBoolean(obj.GetDataValue(6112), false);
                    model.CheckMemo = NorleNiaBase.ParseString(obj.GetDataValue(1211), false);
                    model.ReversalOf = NorleNiaBase.ParseGuid(obj.GetDataValue(7212));
                    model.ReversalId = NorleNiaBase.ParseGuid(obj.GetDataValue(7211));
                }
                else
                {
                    model.Success = false;
                    model.ErrorMessage = "Loading Error:<br />The Transfer was not found.";
                    // Clearing TransferId here also skips the Plaid lookup below.
                    model.TransferId = Guid.Empty;
                    model.DepositId = Guid.Empty;
                }
            }

            if (model.TransferId != Guid.Empty)
            {
                model.PlaidTransactionId = _requestManager.Plaid_GetTransactionIdForObject(model.TransferId);
            }

            return model;
        }

        public CBObjectData SaveTrustBankTransfer(TrustBankTransferSaveModel model, bool onlyValidate = false, bool writeCheck = true)
        {
            // A pass-through; the second argument sent to _requestManager is always false from
            // here.
            return _requestManager.SaveTrustBankTransfer(model, false, onlyValidate, writeCheck);
        }

        /// <summary>
        /// Sets a deposit value on a mixed set of objects. Each id's object type is looked up one
        /// at a time. Types 48, 72 and 35 are updated in bulk on fields 4807, 7271 and 3573. Ids
        /// whose type comes back as 0 are updated one at a time through
        /// SetJournalEntryLineItemDepositId. Ids of any other type are skipped.
        /// </summary>
        private void UpdateDepositIdOnObjects(List<Guid> idsToUpdate, string updateValue)
        {
            List<Guid> payments = new List<Guid>();
            List<Guid> tbtransfers = new List<Guid>();
            List<Guid> vendorpayments = new List<Guid>();
            List<Guid> journalentrylineitems = new List<Guid>();

            //Divide the objects into separate lists by object type, since we don't know if they're
            //...payments, deposits or transfers
            foreach (var idToUpdate in idsToUpdate)
            {
                int objType = this._requestManager.GetObjectType(idToUpdate);
                if (objType == 72)
                {
                    tbtransfers.Add(idToUpdate);
                }
                else if (objType == 35)
                {
                    vendorpayments.Add(idToUpdate);
                }
                else if (objType == 48)
                {
                    payments.Add(idToUpdate);
                }
                else if (objType == 0)
                {
                    journalentrylineitems.Add(idToUpdate);
                }
            }

            // SetValueForMultiple makes no call for an empty list, so types with no ids cost
            // nothing.
            this.SetValueForMultiple(payments, 48, 4807, updateValue);
            // 7271 is the field GetTrustBankTransfer reads as DepositId.
            this.SetValueForMultiple(tbtransfers, 72, 7271, updateValue);
            this.SetValueForMultiple(vendorpayments, 35, 3573, updateValue);

            if (journalentrylineitems.Count > 0)
            {
                foreach(var jeli in journalentrylineitems)
                {
                    this._requestManager.SetJournalEntryLineItemDepositId(jeli, updateValue);
                }
            }
        }

        /// <summary>
        /// Writes updateValue into one field of many objects of one type in a single bulk call. The
        /// ids are uploaded as a result set, the replace runs against it, and then the set is
        /// cleared. A null or empty list makes no calls.
        /// </summary>
        public void SetValueForMultiple(List<Guid> objectIds, int objectType, int fieldToChange, string updateValue)
        {
            if (objectIds != null && objectIds.Count > 0)
            {
                // An empty updateValue sets updateOnlyIfEmpty, which is passed as the last
                // argument of ReplaceMultipleFields.
                bool updateOnlyIfEmpty = string.IsNullOrEmpty(updateValue);
                Guid resultSetID = this._requestManager.UploadResultSet(objectIds);
                this._requestManager.ReplaceMultipleFields(resultSetID, objectIds.Count, objectType, 0, fieldToChange, updateValue, "", updateOnlyIfEmpty);
                this._requestManager.ClearResultSet(resultSetID);
            }
        }

        /// <summary>
        /// Decides whether an invoice charges interest. For object type 30, a positive interest
        /// balance answers true at once. Otherwise the setting comes from the invoice's billable
        /// object, or failing that its bill-to company, through GetObjectThenSystemSetting. For
        /// type 69 the answer is true if any invoice of the consolidated bill charges interest, and
        /// any other type returns false.
        /// </summary>
        public bool InvoiceChargesInterest(Guid invoiceId, int objectType = 30)
        {
            Guid billableObjectId = Guid.Empty;
            bool invoiceChargesInterest = false;
            if (objectType == 30)
            {
                //40309: backdated invoices require interest. This prevents the backdating from kicking in on a repost
                decimal interestBalance = NorleNiaBase.ParseDecimal(_requestManager.GetFieldValue(invoiceId, objectType, 3080), 0);
                // Returns before any settings are read.
                if (interestBalance > 0)
                {
                    return true;
                }

                //... ok, this invoice doesn't have interest yet, so check it's interestSettings
                //... get the InvoiceBillableLookup and InvoiceBillToCompanyField
                int invoiceBillableLookup = NorleNiaBase.ParseInteger(_requestManager.GetServerSetting("InvoiceBillableLookup"), -1);
                // Both server settings are parsed with -1 passed as the default.
                int invoiceBillToCompanyField = NorleNiaBase.ParseInteger(_requestManager.GetServerSetting("Invoice_BillToCompanyField"), -1);

                //... get the Billable or BillToCompany from the invoice
                var billable = _requestManager.GetLookupValue(invoiceId, invoiceBillableLookup);
                // The billable lookup wins; the bill-to company is read only when the lookup
                // yields no id. If neither yields one, billableObjectId stays Guid.Empty when the
                // setting is requested.
                if (billable != null && billable.GuidId != Guid.Empty)
                {
                    //... this invoice uses an invoiceBillableLookup, so use that
                    billableObjectId = billable.GuidId;
                }
                else
                {
                    var billToCompany = _requestManager.GetLookupValue(invoiceId, invoiceBillToCompanyField);
                    if (billToCompany != null && billToCompany.GuidId != Guid.Empty)
                    {
                        //... this invoice doesn't have an invoiceBillableLookup, so we use the BillToCompany
                        billableObjectId = billToCompany.GuidId;
                    }
                }
                //... get the ChargesInterest value
                invoiceChargesInterest = NorleNiaBase.ParseBoolean(_requestManager.GetObjectThenSystemSetting(billableObjectId, "Interest", "ChargeInterest"), false);
            }
            else if (objectType == 69)
            {
                //... this is a consolidated bill
                var invoices = GetInvoiceIdsFromConsolidatedBillId(invoiceId.ToString());
                // Each invoice is checked with the default type 30, and the loop stops at the
                // first that charges interest; a bill with no invoices returns false.
                foreach (var invoice in invoices)
                {
                    invoiceChargesInterest = InvoiceChargesInterest(invoice);
                    if (invoiceChargesInterest)
                    {
                        //... if any of the invoices from our ConsolidatedBill charges interest, then we charge interest, so break
                        break;
                    }
                }
            }
            return invoiceChargesInterest;
        }
    }
}
