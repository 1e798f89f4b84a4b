/*
 * Saves vendor bill payments and credits, their distributions, unallocated amounts and linked
 * checks through _requestManager, and decides whether an invoice or consolidated bill collects
 * tax. SaveVendorBillPaymentWithLocks locks every vendor bill named by the distributions and then
 * calls SaveVendorBillPayment. That method builds field/value pairs, creates or updates the
 * payment object, and saves its distributions and unallocated rows. It can also save a check
 * through SaveCheck, then writes the payment again and rebalances credits. The onlyValidate flag
 * is passed to every SaveObject call, and it also skips the unallocated-row, allocation and
 * rebalancing steps. SaveCheck, SaveReconciledCheck and the payment save record a Plaid
 * transaction match through SavePlaidTransactionMatch when they have a transaction id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MesaUtilities;
using MesaUtilities.VendorModels;
using System.Threading;
using Newtonsoft.Json;
using Models;

namespace Domain.GalreTec
{
    public partial class BillingHelper : IBillingHelper
    {
        /// <summary>
        /// For an invoice, returns true at once when its stored tax amount is above zero; otherwise
        /// it resolves the company being billed and reads that company's tax setting. For a
        /// consolidated bill it checks each member invoice and stops at the first one that collects
        /// tax. Any other objectType returns false without querying anything.
        /// </summary>
        public bool InvoiceCollectsTax(Guid invoiceId, int objectType = 30)
        {
            // Stays Guid.Empty when neither the billable lookup nor the bill-to company lookup
            // yields a value, and is still passed to the setting read in that case.
            var billToCompanyId = Guid.Empty;
            var collectsTax = false;

            //this means we are checking an invoice being legacy or consolidated
            if (objectType == (int)CBConvert.ObjectType.Invoice)
            {
                // Only a strictly positive tax amount short-circuits; a zero or negative amount
                // falls through to the company setting.
                if (_requestManager.GetFieldValue(invoiceId, objectType, (int)Invoice.Variable.TaxAmount).ParseDecimal() > 0)
                {
                    //there clearly is tax
                    return true;
                }

                // Both field ids come from server settings, with -1 as the fallback handed to
                // ParseInteger.
                var lookupFieldId = _requestManager.GetServerSetting("InvoiceBillableLookup").ParseInteger(-1);
                var billToCompanyFieldId = _requestManager.GetServerSetting("Invoice_BillToCompanyField").ParseInteger(-1);

                // The billable lookup takes priority over the bill-to company field; a result only
                // counts when it is non-null and its GuidId is not empty.
                var billTo = _requestManager.GetLookupValue(invoiceId, lookupFieldId);
                if (billTo != null && billTo.GuidId != Guid.Empty)
                {
                    billToCompanyId = billTo.GuidId;
                }
                else
                {
                    //billable was not set so default to the bill to company
                    var defaultBillable = _requestManager.GetLookupValue(invoiceId, billToCompanyFieldId);
                    if (defaultBillable != null && defaultBillable.GuidId != Guid.Empty)
                    {
                        billToCompanyId = defaultBillable.GuidId;
                    }
                }

                // The company id and both setting names go to a single call; false is the default
                // given to ParseBoolean for the returned text.
                collectsTax = _requestManager.GetObjectThenSystemSetting(billToCompanyId, "VatTax", "ChargeSalesTax")
                                                .ParseBoolean(false);

                return collectsTax;
            }

            //this is Consolidated bill
            if (objectType == (int)CBConvert.ObjectType.InvoiceConsolidated)
            {
                // The consolidated bill id is passed as a string to fetch its invoices.
                var invoiceIds = GetInvoiceIdsFromConsolidatedBillId(invoiceId.ToString());

                foreach (var id in invoiceIds)
                {
                    // Each member invoice is checked with the method's default objectType. The
                    // loop returns on the first true, so later invoices are not queried.
                    collectsTax = InvoiceCollectsTax(id);

                    if (collectsTax)
                    {
                        return collectsTax;
                    }
                }
            }
            // Reached for a consolidated bill with no invoices or none that collect tax, and for
            // any objectType other than the two handled above.
            return false;
        }
        public List<Guid> GetInvoiceIdsFromConsolidatedBillId(string consolidatedBillId)
        {
            return GetInvoicesOnConsolidatedBill(consolidatedBillId).Select(x => x.InvoiceId).ToList();
        }

        public List<Invoice> GetInvoicesOnConsolidatedBill(string consolidatedBillId)
        {
            return _requestManager.Get_GetInvoicesByConsolidatedBill(consolidatedBillId);
        }

        /// <summary>
        /// Stamps each editable unallocated row with the payment id and received date, and fills a
        /// missing account with the default prepaid account of the row's object. Rows with
        /// IsUnallocationLocked are left as they are unless unlockUnallocation is true. The whole
        /// collection, locked rows included, is then saved in one call.
        /// </summary>
        private void SaveVendorBillPaymentUnallocated(VendorBillPayment pcObject, bool unlockUnallocation = false)
        {
            foreach (var paymentUnallocated in pcObject.VendorBillPaymentsUnallocated)
            {
                if (!paymentUnallocated.IsUnallocationLocked || unlockUnallocation)
                {
                    paymentUnallocated.PaymentId = pcObject.Id;
                    paymentUnallocated.EntryDate = pcObject.DateReceived;

                    // A null or zero AccountId both count as unset. A row without an ObjectId
                    // keeps its unset account because there is no object to derive a default from.
                    if (paymentUnallocated.AccountId == null || paymentUnallocated.AccountId == 0)
                    {
                        if (paymentUnallocated.ObjectId != null)
                        {
                            paymentUnallocated.AccountId = _requestManager.GetDefaultPrepaidAccountForObject((Guid)paymentUnallocated.ObjectId);
                        }
                    }
                }
            }

            _requestManager.SaveVendorBillPaymentsUnallocated(pcObject.VendorBillPaymentsUnallocated, true);
        }

        public PaymentUnallocated[] GetPaymentsUnallocated(Guid? paymentId, Guid? clientId = null, Guid? matterId = null)
        {
            return _requestManager.GetPaymentsUnallocated(paymentId, clientId, matterId);
        }

        public VendorBillPaymentUnallocated[] GetVendorbillPaymentsUnallocated(Guid? paymentId, Guid? vendorId = null)
        {
            return _requestManager.GetVendorBillPaymentsUnallocated(paymentId, vendorId);
        }
        /// <summary>
        /// Locks every vendor bill referenced by the distributions under a fresh process id, saves
        /// the payment, and always releases the locks. Failures other than exceptions are reported
        /// through errorMsg rather than by the return value. The returned object is the same
        /// instance passed in, which SaveVendorBillPayment has updated with new ids.
        /// </summary>
        public VendorBillPayment SaveVendorBillPaymentWithLocks(VendorBillPayment pcObject, ref string errorMsg, bool doNotSaveCheck = false, bool onlyValidate = false)
        {
            var vendorBillIds = pcObject.Distributions.Select(x => x.VendorBillId).ToList();
            var processId = Guid.NewGuid();

            try
            {
                var locked = false;

                // At most two lock attempts. Example: i = 2 fails and sleeps, i = 1 fails and
                // sleeps, and the loop ends with locked still false after about 20 seconds. A
                // success on either attempt sets locked and ends the loop.
                for (int i = 2; i > 0 && !locked; i--)
                {
                    if (!_requestManager.LockResources(processId, vendorBillIds))
                    {
                        // The pause also follows the last failed attempt, before the error message
                        // is set.
                        Thread.Sleep(10 * 1000);
                    }
                    else
                    {
                        locked = true;
                    }
                }

                if (locked)
                {
                    var savedPayment = SaveVendorBillPayment(pcObject, ref errorMsg, doNotSaveCheck, onlyValidate);

                    // Catches a save that reported no error but produced no id; validate-only runs
                    // are excluded from this check.
                    if (!onlyValidate && string.IsNullOrEmpty(errorMsg) && (savedPayment == null || savedPayment.Id == Guid.Empty))
                    {
                        errorMsg = "An unknown error occurred while saving the vendor bill payment";
                    }
                }
                else
                {
                    errorMsg = "Error: The vendor bill payment cannot be saved because one or more vendor bills has other changes in progress";
                }

                // Called whether or not the lock was obtained, so both the success and the
                // lock-failure paths end with the process id's locks released.
                _requestManager.ReleaseLocks(processId);

                return pcObject;
            }
            catch (Exception e)
            {
                // Releases the locks before rethrowing, so an exception during the save does not
                // leave the vendor bills locked.
                _requestManager.ReleaseLocks(processId);

                throw e;
            }

        }
        /// <summary>
        /// Creates or updates a vendor bill payment or credit. First it removes distributions that
        /// were dropped from the incoming list, then validates auto-allocation. On create, the
        /// object is saved once to obtain an id. Then distributions, unallocated rows and an
        /// optional check are saved, and the payment is written again, with the check id when one
        /// exists. Returns the same object with Id, CheckId and distribution ids filled in.
        /// </summary>
        private VendorBillPayment SaveVendorBillPayment(VendorBillPayment pcObject, ref string errorMsg, bool doNotSaveCheck = false, bool onlyValidate = false)
        {
            var createObject = true;
            var vbpSettings = GetVendorBillPaymentSettings(null);
            var cbObjVals = new CBKeyValuePairCollection();

            // -999 is kept when the account field is not written, and is then passed as the
            // matched account to the Plaid match.
            var accountId = -999;

            var objInfo = new CBObjectInfo
            {
                ObjectType = (int)CBConvert.ObjectType.VendorBillPayment
            };

            // Credits are saved under the credit object type, but most field ids below are still
            // built from the payment object type.
            if (pcObject.IsCredit)
            {
                objInfo.ObjectType = (int)CBConvert.ObjectType.VendorBillCredit;
            }


            // Distributions that exist in storage but are absent from the incoming list are marked
            // for deletion. Example: stored {A, B} and incoming {B, C} give ToBeDeleted {A}. The
            // query runs only when ToList is called.
            var distributionIdsInDb =
                _requestManager.GetPaymentVendorBills(pcObject.VendorId, pcObject.Id)
                    .Where(t => t.PaymentDistributionId != Guid.Empty)
                    .Select(t => t.PaymentDistributionId);
            var newDistributionIds = pcObject.Distributions.Select(t => t.Id);
            var deletedDistributionIds = distributionIdsInDb.Except(newDistributionIds);
            pcObject.ToBeDeleted = deletedDistributionIds?.ToList();


            // Auto-allocation is validated before anything is written or deleted; a failure throws
            // instead of setting errorMsg.
            if (!pcObject.Distributions.CollectionIsNullOrEmpty())
            {
                if (!_requestManager.ValidateVendorBillAutoAllocations(pcObject.Distributions.ToArray()))
                {
                    throw new Exception("Unable to save payment. Torlaro is unable to fully allocate the amount of this payment.");
                }
            }

            // An existing payment is updated in place, so its object id is set and the dropped
            // distributions are deleted. The deletions are passed onlyValidate as well.
            if (pcObject.Id != Guid.Empty)
            {
                //This was done because of the vendor bill distributions.
                //We should really handle the distribution changes better to avoid doing this, but that would take a lot more time.
                objInfo.ObjectId = pcObject.Id.ToString();
                createObject = false;

                if (pcObject.ToBeDeleted != null)
                {
                    foreach (var paymentId in pcObject.ToBeDeleted)
                    {
                        _requestManager.DeleteObject(paymentId, onlyValidate);
                    }
                }
            }

            //If not a credit because we always need this value when saving a credit
            cbObjVals.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId(objInfo.ObjectType, (int)VendorBillPayment.Variable.VendorId), Value = pcObject.VendorId.ToString() });

            // Payments always carry an account. A credit carries one only when it is not cash
            // basis and its AccountId is not the -999 sentinel, and only then is accountId taken
            // for the Plaid match.
            if (!pcObject.IsCredit || (pcObject.IsCredit && pcObject.IsCashBasis == false && pcObject.AccountId != -999))
            {
                cbObjVals.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBConvert.ObjectType.VendorBillPayment, (int)VendorBillPayment.Variable.AccountId), Value = pcObject.AccountId.ToString() });

                accountId = pcObject.AccountId;
            }

            // DateTime.MinValue means no date and is saved as an empty string. The same string
            // becomes the EntryDate of every distribution.
            var paymentDateToSave = pcObject.DateReceived == DateTime.MinValue ? string.Empty : pcObject.DateReceived.ToIsoString();

            cbObjVals.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBConvert.ObjectType.VendorBillPayment, (int)VendorBillPayment.Variable.DateReceived), Value = paymentDateToSave });
            // Invariant culture keeps the decimal separator as a dot whatever the server culture
            // is.
            cbObjVals.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBConvert.ObjectType.VendorBillPayment, (int)VendorBillPayment.Variable.Amount), Value = pcObject.Amount.ToString(CultureInfo.InvariantCulture) });
            // The payment-type field ordinal switches to the credit-type ordinal for credits,
            // under the object's own type.
            var fieldOrdinalForVendorBillPaymentType = pcObject.IsCredit ? (int)VendorBillPayment.Variable.VendorBillCreditType : (int)VendorBillPayment.Variable.VendorBillPaymentType;
            cbObjVals.Add(new CBKeyValuePair
            {
                Key = NorleNiaBase.GetFieldId(objInfo.ObjectType, fieldOrdinalForVendorBillPaymentType),
                Value = string.IsNullOrEmpty(pcObject.VendorBillPaymentType) ? string.Empty : pcObject.VendorBillPaymentType.ToString()
            });
            cbObjVals.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBConvert.ObjectType.VendorBillPayment, (int)VendorBillPayment.Variable.ReferenceNumber), Value = string.IsNullOrEmpty(pcObject.ReferenceNumber) ? string.Empty : pcObject.ReferenceNumber.ToString() });
            cbObjVals.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBConvert.ObjectType.VendorBillPayment, (int)VendorBillPayment.Variable.Notes), Value = string.IsNullOrEmpty(pcObject.Notes) ? string.Empty : pcObject.Notes });

            // The check id is written only when already known. A check created later in this
            // method is added to the pairs after it is saved.
            if (pcObject.CheckId != Guid.Empty)
            {
                cbObjVals.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBConvert.ObjectType.VendorBillPayment, (int)VendorBillPayment.Variable.CheckId), Value = pcObject.CheckId.ToString() });
            }

            // Only the exact string "Check" keeps ToBePrinted. Any other type clears it, which
            // also reaches the check saved later from this object.
            if (pcObject.VendorBillPaymentType != "Check")
            {
                pcObject.ToBePrinted = false;
            }

            cbObjVals.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBConvert.ObjectType.VendorBillPayment, (int)VendorBillPayment.Variable.ToBePrinted), Value = pcObject.ToBePrinted.ToString() });

            if (pcObject.ReversalOf != Guid.Empty)
            {
                cbObjVals.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBConvert.ObjectType.VendorBillPayment, (int)VendorBillPayment.Variable.ReversalOf), Value = pcObject.ReversalOf.ToString() });
            }

            // A new payment is saved first to get an id, because distributions, unallocated rows
            // and the check all reference it. If SaveObject returns null, Id stays empty and
            // everything below is skipped.
            if (createObject)
            {
                var cbData = _requestManager.SaveObject(objInfo, cbObjVals, false, onlyValidate: onlyValidate);

                if (cbData != null)
                {
                    pcObject.Id = new Guid(cbData.ID);
                    objInfo.ObjectId = pcObject.Id.ToString();
                }

            }

            // Every later step needs a payment id; without one the object is returned with only
            // ToBeDeleted and ToBePrinted changed.
            if (pcObject.Id != Guid.Empty)
            {
                // Distributions are saved before the unallocated rows and the check, so their ids
                // exist when allocations are written.
                SaveVendorBillPaymentDistributions(ref pcObject, paymentDateToSave, createObject, onlyValidate);

                if (!onlyValidate)
                {
                    // Deleted unallocated rows are removed before the remaining rows are saved.
                    if (pcObject.PaymentsUnallocatedDeletedIds != null && pcObject.PaymentsUnallocatedDeletedIds.Count() > 0)
                    {
                        foreach (var id in pcObject.PaymentsUnallocatedDeletedIds)
                        {
                            _requestManager.DeleteVendorBillPaymentUnallocated(id);
                        }
                    }

                    if (pcObject.VendorBillPaymentsUnallocated.Count > 0)
                    {
                        SaveVendorBillPaymentUnallocated(pcObject);
                    }
                }

                // A check is saved when a bank account and reference number are present, or when a
                // check is already linked, so an existing check is updated. Its returned id
                // replaces CheckId.
                if (!doNotSaveCheck)
                {
                    if ((pcObject.HasBankAccount && !string.IsNullOrEmpty(pcObject.ReferenceNumber))
                        || pcObject.CheckId != Guid.Empty)
                    {
                        pcObject.CheckId = SaveVendorBillPaymentCheck(pcObject, onlyValidate);
                    }
                }

                if (pcObject.CheckId != Guid.Empty)
                {
                    cbObjVals.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBConvert.ObjectType.VendorBillPayment, (int)VendorBillPayment.Variable.CheckId), Value = pcObject.CheckId.ToString() });
                }
                // On update, the single full save happens here, after the check, so the payment
                // gets the new check id.
                if (!createObject)
                {
                    var cbData = new CBObjectData();
                    // With a negative amount or negative prepaid total, only the reference number
                    // and notes pairs are re-sent. The other payment fields are not written on
                    // this path.
                    if (pcObject.Amount < 0 || pcObject.TotalPrepaidAmount < 0)
                    {
                        var nameVar = new CBKeyValuePairCollection();
                        var referenceNumberFields = cbObjVals.FirstOrDefault(x => x.Key == NorleNiaBase.GetFieldId(objInfo.ObjectType, (int)VendorBillPayment.Variable.ReferenceNumber));
                        var notesCbKeyValuePair = cbObjVals.FirstOrDefault(x => x.Key == NorleNiaBase.GetFieldId(objInfo.ObjectType, (int)VendorBillPayment.Variable.Notes));

                        nameVar.Add(referenceNumberFields);
                        nameVar.Add(notesCbKeyValuePair);
                        cbData = _requestManager.SaveObject(objInfo, nameVar, false, onlyValidate: onlyValidate);
                    }
                    else
                    {
                        cbData = _requestManager.SaveObject(objInfo, cbObjVals, false, onlyValidate: onlyValidate);
                    }

                    // The Plaid match is recorded only for payments, not credits, and uses the
                    // name returned by the save.
                    if (objInfo.ObjectType == (int)CBConvert.ObjectType.VendorBillPayment && cbData != null)
                    {
                        SavePlaidTransactionMatch(pcObject.PlaidTransactionId, pcObject.Id, (int)CBConvert.ObjectType.VendorBillPayment, cbData.Name, accountId, onlyValidate);
                    }
                }
                else
                {
                    // A new payment is saved a second time with the full pair set, which now also
                    // holds the check id.
                    var cbData = _requestManager.SaveObject(objInfo, cbObjVals, false, onlyValidate: onlyValidate);

                    if (objInfo.ObjectType == (int)CBConvert.ObjectType.VendorBillPayment && cbData != null)
                    {
                        SavePlaidTransactionMatch(pcObject.PlaidTransactionId, pcObject.Id, (int)CBConvert.ObjectType.VendorBillPayment, cbData.Name, accountId, onlyValidate);
                    }
                }

				// Credit rebalancing runs only on real saves with non-negative amount and prepaid
				// total, the same cases that got the full save above.
				if (!onlyValidate && pcObject.Amount >= 0 && pcObject.TotalPrepaidAmount >= 0)
                {
                    EnsureVendorBillPaymentCreditsInBalance(pcObject.Id);
                }
            }

            return pcObject;
        }

        /// <summary>
        /// Maps the payment onto SaveCheck, linking the check to the payment id. The date passes
        /// through ToShortDateString, so its format follows the current culture. ToBePrinted is
        /// always passed, so SaveCheck's derived default never applies here.
        /// </summary>
        public Guid SaveVendorBillPaymentCheck(VendorBillPayment billPayment, bool onlyValidate = false)
        {
            return SaveCheck(billPayment.CheckId,
                            billPayment.DateReceived.ToShortDateString(),
                            billPayment.AccountId,
                            billPayment.Amount,
                            billPayment.VendorId,
                            vendorBillPaymentId: billPayment.Id,
                            notes: billPayment.Notes,
                            checknumber: billPayment.ReferenceNumber,
                            toBePrinted: billPayment.ToBePrinted,
                            onlyValidate: onlyValidate);
        }

        /// <summary>
        /// Saves each distribution as a payment or credit distribution tied to the payment. It
        /// stores the returned ids and links unallocated rows, then sends all distributions in one
        /// allocation call. The loop assigns the new ids into distribution.Id.
        /// </summary>
        private void SaveVendorBillPaymentDistributions(ref VendorBillPayment pcObject, string paymentDateToSave, bool isNew, bool onlyValidate = false)
        {
            foreach (var distribution in pcObject.Distributions)
            {
                var sVarsDist = new CBKeyValuePairCollection();
                var objType = new CBObjectInfo
                {
                    ObjectType = (int)CBConvert.ObjectType.VendorBillPaymentDistribution
                };

                // When the payment itself is new, every distribution is saved as a new object,
                // even one that already carries an id.
                if (!isNew && distribution.Id != Guid.Empty)
                {
                    objType.ObjectId = distribution.Id.ToString();
                }

                if (distribution.IsCredit)
                {
                    objType.ObjectType = (int)CBConvert.ObjectType.VendorBillCreditDistribution;
                }

                // The parent link uses the credit field for credit distributions. The bill, amount
                // and date fields are keyed by the payment distribution type in both cases.
                var fieldVariableForVendorBillPayment = distribution.IsCredit
                    ? (int)VendorBillPaymentDistribution.Variable.VendorBillCreditId
                    : (int)VendorBillPaymentDistribution.Variable.VendorBillPaymentId;
                sVarsDist.Add(new CBKeyValuePair
                {
                    Key = NorleNiaBase.GetFieldId(objType.ObjectType, fieldVariableForVendorBillPayment),
                    Value = pcObject.Id.ToString()
                });
                sVarsDist.Add(new CBKeyValuePair
                {
                    Key =
                        NorleNiaBase.GetFieldId((int)CBConvert.ObjectType.VendorBillPaymentDistribution,
                            (int)VendorBillPaymentDistribution.Variable.VendorBillId),
                    Value = distribution.VendorBillId.ToString()
                });
                sVarsDist.Add(new CBKeyValuePair
                {
                    Key =
                        NorleNiaBase.GetFieldId((int)CBConvert.ObjectType.VendorBillPaymentDistribution,
                            (int)VendorBillPaymentDistribution.Variable.Amount),
                    Value = distribution.Amount.ToString(CultureInfo.InvariantCulture)
                });
                sVarsDist.Add(new CBKeyValuePair
                {
                    Key =
                        NorleNiaBase.GetFieldId((int)CBConvert.ObjectType.VendorBillPaymentDistribution,
                            (int)VendorBillPaymentDistribution.Variable.EntryDate),
                    Value = paymentDateToSave
                });
                // The literal SkipAutoAllocation key rides with the field pairs. Allocations are
                // then written explicitly after the loop.
                sVarsDist.Add(new CBKeyValuePair { Key = "SkipAutoAllocation", Value = "True" });
                var newDist = _requestManager.SaveObject(objType, sVarsDist, false, onlyValidate: onlyValidate);

                if (!onlyValidate)
                {
                    if (newDist != null)
                    {
                        // The stored id replaces the local one so the unallocated link and the
                        // allocation call below refer to saved distributions.
                        distribution.Id = NorleNiaBase.ParseGuid(newDist.ID);
                    }

                    // The nullable unallocated id is cast to int only when it has a value.
                    if (distribution.VendorBillPaymentUnallocatedId != null)
                    {
                        _requestManager.SetUnallocatedIdForVendorBillPaymentDistribution(
                            distribution.Id,
                            (int)distribution.VendorBillPaymentUnallocatedId);
                    }
                }
            }

            // One batch allocation call covers all distributions, and only on real saves.
            if (!onlyValidate && pcObject.Distributions.Count() > 0)
            {
                _requestManager.SaveVendorBillPaymentAllocations(pcObject.Distributions.ToArray());
            }
        }

        #region Saving Checks
        /// <summary>
        /// Used by multiple check functions: Any LEDES/Invoice payments, Vendor Bill Payments, Refunds, And trust transfers
        /// </summary>
        /// <param name="checkId"></param>
        /// <param name="checkDate"></param>
        /// <param name="accountId"></param>
        /// <param name="trustBankTransferId"></param>
        /// <param name="vendorBillPaymentId"></param>
        /// <param name="amount"></param>
        /// <param name="vendorId"></param>
        /// <param name="clientId"></param>
        /// <param name="notes"></param>
        /// <param name="canSaveCheckNumber">Checkbox on the check modal</param>
        /// <param name="checknumber"></param>
        /// <param name="address"></param>
        /// <param name="showOnRegister"></param>
        /// <returns></returns>
        public Guid SaveCheck(Guid checkId, string checkDate, int accountId, decimal amount, Guid? vendorId = null, Guid? clientId = null,
               Guid? trustBankTransferId = null, Guid? vendorBillPaymentId = null, Guid? trustTransactionId = null, Guid? refundId = null,
               string notes = "", bool canSaveCheckNumber = true, string checknumber = "", string address = "", bool showOnRegister = false, string plaidTransactionId = "",
               bool? toBePrinted = null, string payableTo = null, bool onlyValidate = false, Guid? voidOf = null)
        {
            // Collects the field pairs and saves a check, creating it when checkId is empty and
            // updating it otherwise. A match is recorded when plaidTransactionId is given. Returns
            // the saved check's id, or Guid.Empty when SaveObject returns null.
            var allVars = new CBKeyValuePairCollection();
            var checkBankAccountId = -999;

            //We will create if id is empty, but if we are updating this is done to make sure we update the right one
            var objType = new CBObjectInfo
            {
                ObjectType = (int)CBConvert.ObjectType.Check
            };

            if (checkId != Guid.Empty)
            {
                objType.ObjectId = checkId.ToString();
            }

            allVars.Add(objType.ObjectType, (int)Check.Variable.CheckDate, checkDate);


            // Setting a vendor writes null to the client field, and setting a client writes null
            // to the vendor field, so the check names one payee kind.
            if (vendorId != null && vendorId != Guid.Empty)
            {
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.Vendor, vendorId.ToString());
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.Client, null);
            }

            if (clientId != null && clientId != Guid.Empty)
            {
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.Client, clientId.ToString());
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.Vendor, null);
            }
            if (trustBankTransferId != null && trustBankTransferId != Guid.Empty)
            {
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.TrustBankTransfer, trustBankTransferId.ToString());
            }

            if (vendorBillPaymentId != null && vendorBillPaymentId != Guid.Empty)
            {
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.VendorBillPayment, vendorBillPaymentId.ToString());
            }

            if (trustTransactionId != null && trustTransactionId != Guid.Empty)
            {
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.TrustTransaction, trustTransactionId.ToString());
            }
            if (refundId != null && refundId != Guid.Empty)
            {
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.Refund, refundId.ToString());
            }

            // The bank account is always written; its value is kept for the Plaid match.
            allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.BankAccount, accountId.ToString());
            checkBankAccountId = accountId;
            // A null memo is saved as an empty string.
            allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.Memo, notes ?? "");
            allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.ShowOnCheckRegister, showOnRegister.ToString());

            //Saving a check means we want the check number here to to me the check number being used
            if (canSaveCheckNumber)
            {
                // When canSaveCheckNumber is false, the number field is not sent at all.
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.CheckNumber, checknumber);
            }

            //This was added to help prevent double checks. If the was already a checknumber and not to be printed we will
            //Assume that the check has been printed. OR If this is not true, the numer is null so we do not have to print.
            if (toBePrinted == null)
            {
                // Only derived when the caller passes null. Example: canSaveCheckNumber true with
                // "1001" gives false; an empty number or canSaveCheckNumber false gives true.
                toBePrinted = (!canSaveCheckNumber || string.IsNullOrEmpty(checknumber));
            }

            allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.ToBePrinted, toBePrinted.ToString()); if (!string.IsNullOrEmpty(address))
            {
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.Address, address);
            }

            // Invariant culture fixes the decimal separator for the stored amount.
            allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.Amount, amount.ToString(CultureInfo.InvariantCulture));

            //It may not always be set. When replacing a check. Lets say the check is cleared and we want to take money off for this reason and add it back on another account (non vendor spcific), payableTo might not be set
            if (!string.IsNullOrEmpty(payableTo))
            {
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.PayableTo, payableTo);
            }

            if (voidOf != null && voidOf != Guid.Empty)
            {
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.VoidOf, voidOf.ToString());
            }

            // The Plaid match is attempted only after a non-null save result, using the parsed id
            // and returned name.
            var cbObj = _requestManager.SaveObject(objType, allVars, false, onlyValidate: onlyValidate);
            var id = Guid.Empty;
            if (cbObj != null)
            {
                id = NorleNiaBase.ParseGuid(cbObj.ID);
                SavePlaidTransactionMatch(plaidTransactionId, id, (int)CBConvert.ObjectType.Check, cbObj.Name, checkBankAccountId, onlyValidate);
            }

            return id;
        }
        /// <summary>
        /// Writes only memo, check number, to-be-printed, address and payable-to. Date, amount and
        /// bank account are left out, and a new check is created when CheckGuid is empty. The Plaid
        /// match is sent with the -999 account, since checkBankAccountId is never assigned here.
        /// </summary>
        public Guid SaveReconciledCheck(CheckObjectModel checkModel, string payableTo, bool onlyValidate = false)
        {
            var allVars = new CBKeyValuePairCollection();
            var checkBankAccountId = -999;

            //We will create if id is empty, but if we are updating this is done to make sure we update the right one
            var objType = new CBObjectInfo
            {
                ObjectType = (int)CBConvert.ObjectType.Check
            };

            if (checkModel.CheckGuid != Guid.Empty)
            {
                objType.ObjectId = checkModel.CheckGuid.ToString();
            }
            allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.Memo, checkModel.Memo ?? "");
            // The check number is always sent, whatever its value.
            allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.CheckNumber, checkModel.CheckNumber);
            allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.ToBePrinted, checkModel.ToBePrinted.ToString());

            if (!string.IsNullOrEmpty(checkModel.Address))
            {
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.Address, checkModel.Address);
            }

            //This comes from a screen and is blaced at the ui level
            if (!string.IsNullOrEmpty(payableTo))
            {
                allVars.Add((int)CBConvert.ObjectType.Check, (int)Check.Variable.PayableTo, payableTo);
            }


            var cbObj = _requestManager.SaveObject(objType, allVars, false, onlyValidate: onlyValidate);
            var id = Guid.Empty;
            if (cbObj != null)
            {
                id = NorleNiaBase.ParseGuid(cbObj.ID);
                SavePlaidTransactionMatch(checkModel.PlaidTransactionId, id, (int)CBConvert.ObjectType.Check, cbObj.Name, checkBankAccountId, onlyValidate);
            }

            return id;
        }

        /// <summary>
        /// Records a Plaid transaction as matched to one saved object. Returns false without any
        /// call when plaidTransactionId is null or empty; otherwise it returns the result of
        /// AcceptPlaidTransactionMatch.
        /// </summary>
        public bool SavePlaidTransactionMatch(string plaidTransactionId, Guid objectId, int objectType, string objectName = "",
                                            int matchedAccountId = -999, bool onlyValidate = false)
        {
            var success = false;
            if (!string.IsNullOrEmpty(plaidTransactionId))
            {
                var match = new PlaidMatchModel
                {
                    PlaidTransactionId = plaidTransactionId,
                    MatchedAccountId = matchedAccountId,
                    CBObjects = new List<NameGuidType>
                    {
                        new NameGuidType
                        {
                            GuidId = objectId,
                            Type = objectType,
                            Name = objectName
                        }
                    }
                };
                success = _requestManager.AcceptPlaidTransactionMatch(match, onlyValidate);
            }
            return success;
        }
        #endregion
    }
}
