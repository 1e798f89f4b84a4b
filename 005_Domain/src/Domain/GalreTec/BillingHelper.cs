/*
 * Turns billing models into field-id/value pairs and hands them to an ICBRequestManager for
 * saving, and answers invoice, consolidated bill and vendor bill status questions by reading
 * single fields or payment lists through the same manager. The constructor loads the main billing
 * settings, optional grid settings and the billable object type once, and later calls read that
 * state. SaveTimeExpenseToDb can switch HideRates off on it for the rest of the instance's life.
 * Every saved key comes from NorleNiaBase.GetFieldId, built from a table enum and a field number.
 * SaveLineItem validates first, turns empty ids into null, sends only changed grid fields, and
 * only after a real save updates the rate source and linked object.
 */
using MesaUtilities;
using Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using MesaUtilities.InvoiceModels;
using Invoice = MesaUtilities.InvoiceDetailsField;
using System.Data;
using MesaUtilities.VendorModels;
using System.Linq;

namespace Domain.GalreTec
{
    public partial class BillingHelper : IBillingHelper
    {
        /// <summary>
        /// Every read and write in this class goes through this manager; it must be set before
        /// InitBillingHelper runs, because initialization already calls it.
        /// </summary>
        private readonly ICBRequestManager _requestManager;
        private TimeSpan _totalTime;
        /// <summary>
        /// Built once in InitBillingHelper and shared by all later calls; SaveTimeExpenseToDb may
        /// change MainSettings.HideRates on this same object.
        /// </summary>
        private BillingHelperSettings _settings;
        /// <summary>
        /// Holds the key of the first billable object pair, parsed as an integer; it stays 0 when
        /// the manager returns no pairs. UpdateLinkedObject falls back to it.
        /// </summary>
        private int _billableObjectType;
        /// <summary>
        /// cbSettings is optional; when it is null only MainSettings is filled and the five grid
        /// settings keep their defaults.
        /// </summary>
        public BillingHelper(ICBRequestManager requestManager, CBInfo cbSettings = null)
        {
            _requestManager = requestManager;
            // Must follow the assignment above, since initialization fetches settings and the
            // billable object through the request manager.
            InitBillingHelper(cbSettings);
        }
        #region Properties
        public BillingHelperSettings Settings { get { return _settings; } }
        public int BillableObjectType { get { return _billableObjectType; } }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets time and expense entry information.
        /// </summary>
        /// <param name="userId">User guid</param>
        /// <param name="productId">Product guid</param>
        /// <param name="objectId">Object guid</param>
        /// <param name="entryDate">Time entry's date</param>
        public TimeExpenseAdditionalInfo GetBillingRateByUserAndObject(Guid userId, Guid productId = new Guid(), Guid objectId = new Guid(), string entryDate = "")
        {
            // Pure pass-through: the default arguments (Guid.Empty for product and object, an
            // empty date string) are forwarded unchanged and the manager decides what they mean.
            return _requestManager.GetTimeExpenseAddlInfo(userId, productId, objectId, entryDate);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Initializes configuration for the billing helper object.
        /// </summary>
        /// <param name="cbSettings">Object with control settings.</param>
        private void InitBillingHelper(CBInfo cbSettings)
        {
            // The main settings are fetched on every construction, so each helper instance works
            // from its own copy of what the manager returned at that time.
            _settings = new BillingHelperSettings { MainSettings = _requestManager.GetServerSettings<AllBillingSettings>() };

            if (cbSettings != null)
            {
                // When cbSettings is given, both its InvoiceSettings and its VendorBillSettings
                // are read without a check, so callers must fill both.
                _settings.InvoiceGridSettings = cbSettings.InvoiceSettings.InvoiceGridSettings;
                _settings.TransactioHistoryGridSettings = cbSettings.InvoiceSettings.TransactionHistoryGridSettings;
                _settings.OpenItemsGridSettings = cbSettings.InvoiceSettings.OpenItemsGridSettings;
                _settings.StatementOfAccountGridSettings = cbSettings.InvoiceSettings.StatementOfAccountGridSettings;
                _settings.VendorGridSettings = cbSettings.VendorBillSettings.VendorBillGridSettings;
            }

            // Only the first pair in the returned array is used; any further pairs are ignored.
            CBKeyValuePair[] billableObj = _requestManager.GetBillableObject(false);
            if (!billableObj.CollectionIsNullOrEmpty())
            {
                // The key is parsed with 0 as the second argument, so a key like "12" gives 12,
                // and the other case leaves the type at 0.
                _billableObjectType = NorleNiaBase.ParseInteger(billableObj[0].Key,0);
            }
        }
        #endregion

        #region Time and Expense

        /// <summary>
        /// Saves time and expense to database
        /// </summary>
        public CBObjectData SaveTimeExpenseToDb(TimeExpense timeExpenseEntry)
        {
            // Runs before Quantity is written further down, so a flat rate entry always saves a
            // quantity of 1 whatever the caller set.
            if (timeExpenseEntry.IsFlatRate) { timeExpenseEntry.Quantity = 1; }

            string vendorBillId = string.Empty;
            // A vendor bill id makes the entry a vendor bill line: credit card and payee are
            // cleared, so the CreditCardId and Payee fields below are saved empty.
            if (timeExpenseEntry.VendorBillGuid != Guid.Empty)
            {
                timeExpenseEntry.CreditCardAccountId = 0;
                timeExpenseEntry.Payee = string.Empty;
                vendorBillId = timeExpenseEntry.VendorBillGuid.ToString();
            }
            else
            {
                // Without a vendor bill the vendor link is dropped, and clearing IsVendorExpense
                // forces the timekeeper branch below.
                timeExpenseEntry.VendorId = Guid.Empty;
                timeExpenseEntry.IsVendorExpense = false;
            }

            // setup our collection
            var fieldValues = new CBKeyValuePairCollection { new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.Type), Value = timeExpenseEntry.TimeExpenseType.ToString() },
                new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.EntryDate), Value = timeExpenseEntry.EntryDate } };
            string timekeeper = string.Empty;
            string vendorId = string.Empty;
            // Exactly one of timekeeper and vendor gets a value, but both keys are always written,
            // so the other one is saved as an empty string.
            if (!timeExpenseEntry.IsVendorExpense)
            {
                timekeeper = timeExpenseEntry.User.ToString();
            }
            else
            {
                vendorId = timeExpenseEntry.VendorId.ToString();
            }

            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.TimeKeeper), Value = timekeeper });
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.VendorId), Value = vendorId });

            // A split billing entry never sends its invoice link, even when Invoice is set; an
            // unset invoice sends no key at all.
            if (timeExpenseEntry.Invoice != Guid.Empty && !timeExpenseEntry.IsSplitBillingEntry)
                fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.Invoice), Value = timeExpenseEntry.Invoice.ToString() });

            // Account 0 means no account, and then the AccountFk key is left out rather than sent
            // as "0".
            if (timeExpenseEntry.AccountId != 0)
                fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.AccountFk), Value = timeExpenseEntry.AccountId.ToString() });

            // The three product fields below are always sent; each is empty when nothing is
            // selected or its id is Guid.Empty.
            string product = "";
            if (timeExpenseEntry.SelectedProduct != null && timeExpenseEntry.SelectedProduct.ObjectId != Guid.Empty)
            {
                product = timeExpenseEntry.SelectedProduct.ObjectId.ToString();
            }
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.Product), Value = product });

            string secondaryProduct = "";
            if (timeExpenseEntry.SelectedSecondaryProduct != null && timeExpenseEntry.SelectedSecondaryProduct.ObjectId != Guid.Empty)
            {
                secondaryProduct = timeExpenseEntry.SelectedSecondaryProduct.ObjectId.ToString();
            }
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.SecondaryProduct), Value = secondaryProduct });

            string productLocation = "";
            if (timeExpenseEntry.SelectedLocationProduct != null && timeExpenseEntry.SelectedLocationProduct.LocationId != Guid.Empty)
            {
                productLocation = timeExpenseEntry.SelectedLocationProduct.LocationId.ToString();
            }
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.ProductLocation), Value = productLocation });

            string productName = "";
            // The name is read from the primary SelectedProduct, not from the secondary or
            // location product.
            if (timeExpenseEntry.SelectedProduct != null && timeExpenseEntry.SelectedProduct.Name != "")
            {
                productName = timeExpenseEntry.SelectedProduct.Name;
            }
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.ProductName), Value = productName });
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.Description), Value = timeExpenseEntry.Description });
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.NonBillable), Value = timeExpenseEntry.NonBillable.ToString() });
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.HideFromInvoice), Value = timeExpenseEntry.HideFromInvoice.ToString() });

            // Document GuidID
            string documentId = string.Empty;
            // SendWithBill is only honored when a document with a non-empty GuidId is attached;
            // without one it is saved as false.
            bool sendWithBill = false;
            if (timeExpenseEntry.Document != null && timeExpenseEntry.Document.GuidId != Guid.Empty)
            {
                documentId = timeExpenseEntry.Document.GuidId.ToString();
                if (timeExpenseEntry.SendWithBill)
                {
                    sendWithBill = timeExpenseEntry.SendWithBill;
                }
            }
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.DocumentId), Value = documentId });
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.SendWithBill), Value = sendWithBill.ToString() });

            // If user doesn't have full billing permission and hide rates is enabled, don't let http send them.
            // the rates will be calculated on the server if they were not set to 0 here
            if (_requestManager.GetPerUserPermission("Billing", "CanManageBilling") && _settings.MainSettings.HideRates)
            {
                // This changes the shared settings object, not a local copy, so once a user with
                // CanManageBilling saves, HideRates stays off for every later save through this
                // helper.
                _settings.MainSettings.HideRates = false;
            }

            // Expense entries always send both rates; time entries send them only when HideRates
            // is off. A time entry saved with HideRates on and no CanManageBilling permission
            // therefore carries no Rate or ActualRate key.
            if (timeExpenseEntry.TimeExpenseType != (int)TimeExpenseType.Time || !_settings.MainSettings.HideRates)
            {
                // "F8" with the invariant culture always gives eight decimals and a dot, so 12.5
                // is sent as "12.50000000".
                fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.Rate), Value = (timeExpenseEntry.Rate).ToString("F8", CultureInfo.InvariantCulture) });
                fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.ActualRate), Value = (timeExpenseEntry.ActualRate).ToString("F8", CultureInfo.InvariantCulture) });
            }
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.IsFlatRate), Value = timeExpenseEntry.IsFlatRate.ToString(CultureInfo.InvariantCulture) });
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.Quantity), Value = timeExpenseEntry.Quantity.ToString(CultureInfo.InvariantCulture) });
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.CreditQuantity), Value = timeExpenseEntry.CreditQuantity.ToString(CultureInfo.InvariantCulture) });

            // New entries (ID is Guid.Empty) always send RawQuantity; existing entries send it
            // only when ActualQuantity was changed, so an untouched raw value keeps what is
            // stored.
            if (timeExpenseEntry.ID == Guid.Empty)
            {
                // For a new entry, an edited ActualQuantity or a RawQuantity of 0 makes
                // ActualQuantity the raw value. RawQuantity 1.5 with an unchanged ActualQuantity
                // of 1.25 sends "1.5".
                if (timeExpenseEntry.ActualQuantityChanged || timeExpenseEntry.RawQuantity == 0)
                {
                    // "#.#####" keeps at most five decimals and drops trailing zeros and a leading
                    // zero, so 0.5 becomes ".5" and 1.234567 becomes "1.23457".
                    fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.RawQuantity), Value = timeExpenseEntry.ActualQuantity.ToString("#.#####", CultureInfo.InvariantCulture) });
                }
                else if (timeExpenseEntry.RawQuantity != 0)
                {
                    fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.RawQuantity), Value = timeExpenseEntry.RawQuantity.ToString("#.#####", CultureInfo.InvariantCulture) });
                }
            }
            else if (timeExpenseEntry.ActualQuantityChanged)
            {
                // An existing entry whose actual quantity was edited overwrites RawQuantity with
                // the new ActualQuantity.
                fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.RawQuantity), Value = timeExpenseEntry.ActualQuantity.ToString("#.#####", CultureInfo.InvariantCulture) });
            }
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.ActualQuantity), Value = timeExpenseEntry.ActualQuantity.ToString(CultureInfo.InvariantCulture) });
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.Notes), Value = timeExpenseEntry.Notes });
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.Taxable), Value = timeExpenseEntry.Taxable.ToString() });

            string creditCardId = string.Empty;
            // Credit card 0 means none and is sent as an empty value; for vendor bill lines it was
            // already cleared to 0 above.
            if (timeExpenseEntry.CreditCardAccountId != 0)
            {
                creditCardId = timeExpenseEntry.CreditCardAccountId.ToString();
            }
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.CreditCardId), Value = creditCardId });
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.VendorBillGuid), Value = vendorBillId });
            fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.Payee), Value = timeExpenseEntry.Payee });

            // These three field numbers come from settings rather than the BillingEntry enum; a
            // value of -1 or lower means the field is not configured and the key is left out.
            if (_settings.MainSettings.LineItemFields.StaffCategory > -1)
                fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, _settings.MainSettings.LineItemFields.StaffCategory), Value = timeExpenseEntry.StaffCategory });
            if (_settings.MainSettings.LineItemFields.Client > -1)
                fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, _settings.MainSettings.LineItemFields.Client), Value = timeExpenseEntry.Client.ToString() });
            if (_settings.MainSettings.LineItemFields.Company > -1)
                fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, _settings.MainSettings.LineItemFields.Company), Value = timeExpenseEntry.Company.ToString() });


            // Unlike the product fields, an empty BillableEventLinkedObject sends no key at all.
            if (timeExpenseEntry.BillableEventLinkedObject != Guid.Empty)
                fieldValues.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.BillableEventLinkedObject), Value = timeExpenseEntry.BillableEventLinkedObject.ToString() });

            // ID is Guid.Empty for a new entry. The next-to-last argument is true only for time
            // entries, and the manager's result is returned unchanged.
            return _requestManager.SaveTimeExpense(timeExpenseEntry.ID, fieldValues, timeExpenseEntry.LinkedObject, timeExpenseEntry.StartTimer,
                                                             timeExpenseEntry.RateType, timeExpenseEntry.SourceRateTableId,
                                                             timeExpenseEntry.PlaidTransactionId, (timeExpenseEntry.TimeExpenseType == (int)TimeExpenseType.Time),
                                                             timeExpenseEntry.HasTimekeeperChanged);
        }
        #endregion

        #region Flat Rate
        /// <summary>
        /// Converts invoice to flat rate by updating the invoice.
        /// </summary>
        /// <param name="invoiceId">Source invoice guid id.</param>
        /// <param name="expenseTotal">Total amount for the invoice.</param>
        /// <param name="flatFee">Flat fee amount.</param>
        /// <param name="summaryChecked">True if summary is check for the invoice, else false.</param>
        /// <param name="notes">Invoice notes.</param>
        public string ConvertInvoiceToFlatRate(Guid invoiceId, decimal expenseTotal, decimal flatFee, bool summaryChecked, string notes)
        {
            bool converted;
            bool hasPayments;
            // Only hasPayments decides below; payments and credits together are counted, so any
            // positive total blocks the conversion.
            CheckFlatRateConversion(invoiceId, out converted, out hasPayments);
            if (!hasPayments)
            {
                // The four fields sent turn the flat rate flag on and store the summary choice,
                // the fee (invariant culture, so 250.5 is "250.5") and the notes.
                CBKeyValuePairCollection fieldValues = new CBKeyValuePairCollection();
                fieldValues = new CBKeyValuePairCollection
                {
                    new CBKeyValuePair
                    {
                        Key = NorleNiaBase.GetFieldId((int)CBTableEnum.Invoice, (int)Invoice.IsFlatRate),
                        Value = "true"
                    },
                    new CBKeyValuePair
                    {
                        Key = NorleNiaBase.GetFieldId((int)CBTableEnum.Invoice, (int)Invoice.ShowSummary),
                        Value = summaryChecked.ToString()
                    },
                    new CBKeyValuePair
                    {
                        Key = NorleNiaBase.GetFieldId((int)CBTableEnum.Invoice, (int)Invoice.FlatRateFee),
                        Value = flatFee.ToString(CultureInfo.InvariantCulture)
                    },
                    new CBKeyValuePair
                    {
                        Key = NorleNiaBase.GetFieldId((int)CBTableEnum.Invoice, (int)Invoice.Notes),
                        Value = notes
                    }
                };

                CBObjectInfo cbInfo = new CBObjectInfo { ObjectId = NorleNiaBase.ParseString(invoiceId), ObjectType = (int)CBTableEnum.Invoice };

                // Saves the four invoice fields by object id and type; an empty string returned to
                // the caller means success, any other text is the message to show.
                _requestManager.SaveObject(cbInfo, fieldValues, false);
                return "";
            }
            else
            {
                // Nothing is written in this case; the caller gets this message instead of the
                // empty success string.
                return "Invoice has payments and cannot be converted now. Please refresh the page.";
            }
        }
        /// <summary>
        /// Reverts invoice from a flat rate when possible; invoice flat rate revert is not allowed if it includes a payment(s).
        /// </summary>
        /// <param name="invoiceId">Source invoice guid id.</param>
        public string RevertInvoiceFromFlatRateNew(Guid invoiceId)
        {
            bool converted;
            bool hasPayments;
            // Payments are checked before the flat rate flag, so an invoice with payments gets the
            // payments message even if it was never converted.
            CheckFlatRateConversion(invoiceId, out converted, out hasPayments);
            if (hasPayments)
            {
                return "Invoice has payments and cannot be reverted now. Please refresh the page.";
            }
            // Reverting sets the flag to "false" and clears summary, fee and notes with empty
            // strings, the same four fields that the conversion writes.
            if (converted)
            {
                CBKeyValuePairCollection fieldValues = new CBKeyValuePairCollection();
                fieldValues = new CBKeyValuePairCollection
                {
                    new CBKeyValuePair
                    {
                        Key = NorleNiaBase.GetFieldId((int)CBTableEnum.Invoice, (int)Invoice.IsFlatRate),
                        Value = "false"
                    },
                    new CBKeyValuePair
                    {
                        Key = NorleNiaBase.GetFieldId((int)CBTableEnum.Invoice, (int)Invoice.ShowSummary),
                        Value = string.Empty
                    },
                    new CBKeyValuePair
                    {
                        Key = NorleNiaBase.GetFieldId((int)CBTableEnum.Invoice, (int)Invoice.FlatRateFee),
                        Value = string.Empty
                    },
                    new CBKeyValuePair
                    {
                        Key = NorleNiaBase.GetFieldId((int)CBTableEnum.Invoice, (int)Invoice.Notes),
                        Value = string.Empty
                    }
                };

                CBObjectInfo cbInfo = new CBObjectInfo { ObjectId = NorleNiaBase.ParseString(invoiceId), ObjectType = (int)CBTableEnum.Invoice };

                _requestManager.SaveObject(cbInfo, fieldValues, false);
                // An empty string means the revert was saved.
                return "";
            }
            else
            {
                // Reached when the invoice's IsFlatRate field already parses as false, so no
                // fields are written.
                return "Invoice was already reverted. Please refresh the page.";
            }
        }
        /// <summary>
        /// Checks if an invoice is already converted to a flat rate.
        /// </summary>
        /// <param name="invoiceID">Source invoice guid id.</param>
        /// <param name="converted">Output value true if invoice is already in flat rate, else false.</param>
        /// <param name="hasPayments">Output value true when the invoice has payment, else false.</param>
        public void CheckFlatRateConversion(Guid invoiceID, out bool converted, out bool hasPayments)
        {
            // Two separate reads: the IsFlatRate field parsed as a boolean, then the payment and
            // credit total from CheckInvoiceHasPaymentOrCredits.
            object rateConversion = _requestManager.GetFieldValue(invoiceID, (int)CBTableEnum.Invoice, (int)Invoice.IsFlatRate);
            converted = NorleNiaBase.ParseBoolean(rateConversion);

            hasPayments = CheckInvoiceHasPaymentOrCredits(invoiceID);
        }
        /// <summary>
        /// Checks if the invoice has payment.
        /// </summary>
        /// <param name="invoiceID">Source invoice guid id.</param>
        /// <returns>Returns true when invoice has payment.</returns>
        public bool CheckInvoiceHasPaymentOrCredits(Guid invoiceID)
        {
            // Each field is parsed with 0 as the second argument. Payments of 50 and credits of 0
            // give 50, which is above 0, so the result is true.
            decimal payment = NorleNiaBase.ParseDecimal(_requestManager.GetFieldValue(invoiceID, (int)CBTableEnum.Invoice, (int)Invoice.Payments), 0);
            decimal credits =
                NorleNiaBase.ParseDecimal(_requestManager.GetFieldValue(invoiceID, (int)CBTableEnum.Invoice, (int)Invoice.Credits), 0);
            return payment + credits > 0 ? true : false;
        }

        public bool CheckInvoiceHasPayments(Guid invoiceID)
        {
            // Unlike the method above, credits are ignored here; only the Payments field must be
            // above 0.
            decimal payment = NorleNiaBase.ParseDecimal(_requestManager.GetFieldValue(invoiceID, (int)CBTableEnum.Invoice, (int)Invoice.Payments), 0);
            return payment > 0 ? true : false;
        }

        /// <summary>
        /// Checks if an invoice contains any applied payments or refunded payments
        /// </summary>
        /// <param name="invoiceId">Guid of invoice to check</param>
        /// <returns>True if an applied or refunded payment is on the invoice, else false</returns>
        public bool CheckInvoiceHasAppliedOrRefund(Guid invoiceId)
        {
            // Any unallocated payment that was refunded, or whose Balance differs from its Amount,
            // counts. Amount 100 with Balance 60 gives true; Amount 100 with Balance 100 and no
            // refund does not.
            if (_requestManager.GetPaymentsUnallocated(invoiceId).Any(unalloc => unalloc.IsRefunded || (unalloc.Amount != unalloc.Balance)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if a vendor bill contains any applied payments or refunded payments
        /// </summary>
        /// <param name="vendorBillId">Guid of vendor bill to check</param>
        /// <returns>True if an applied or refunded payment is on the invoice, else false</returns>
        public bool CheckVendorBillHasAppliedOrRefund(Guid vendorBillId)
        {
            // Same rule as the invoice check, applied to the vendor bill's unallocated payments.
            if (_requestManager.GetVendorBillPaymentsUnallocated(vendorBillId).Any(unalloc => unalloc.IsRefunded || (unalloc.Amount != unalloc.Balance)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if an invoice is already converted to a flat rate and if the invoice has non-zero fee.
        /// </summary>
        /// <param name="invoiceID">Source invoice guid id.</param>
        /// <param name="converted">Output value true if invoice is already in flat rate, else false.</param>
        /// <param name="feeTotal">Output value true when fee for adjustment is non zero, else false.</param>
        public void CheckFeeTotal(Guid invoiceID, out bool converted, out bool feeTotal)
        {
            // Reads the same IsFlatRate field as CheckFlatRateConversion, but pairs it with the
            // Fees field instead of payments.
            object rateConversion = _requestManager.GetFieldValue(invoiceID, (int)CBTableEnum.Invoice, (int)Invoice.IsFlatRate);
            converted = NorleNiaBase.ParseBoolean(rateConversion);

            decimal totalFees = NorleNiaBase.ParseDecimal(_requestManager.GetFieldValue(invoiceID, (int)CBTableEnum.Invoice, (int)Invoice.Fees), 0);
            // Only a fee total strictly above 0 sets feeTotal; 0 and negative totals both give
            // false.
            if (totalFees > 0)
            {
                feeTotal = true;
            }
            else
            {
                feeTotal = false;
            }
        }

        /// <summary>
        /// Checks if the invoice is posted.
        /// </summary>
        /// <param name="invoiceId">Source invoice guid id.</param>
        public bool CheckInvoicePosted(Guid invoiceId)
        {
            // The Posted field is read and parsed on each call; nothing is cached.
            return NorleNiaBase.ParseBoolean(_requestManager.GetFieldValue(invoiceId, (int)CBTableEnum.Invoice, (int)Invoice.Posted));
        }

        /// <summary>
        /// Checks if the consolidated bill is posted.
        /// </summary>
        /// <param name="billId">Source consolidated bill guid id.</param>
        public bool CheckConsolidatedBillPosted(Guid billId)
        {
            return NorleNiaBase.ParseBoolean(_requestManager.GetFieldValue(billId, (int)CBTableEnum.ConsolidatedBill, (int)ConsolidatedBill.Posted));
        }

        /// <summary>
        /// Checks if the consolidated bill has payments or credits.
        /// </summary>
        /// <param name="billId">Source consolidated bill guid id.</param>
        public bool CheckConsolidatedBillHasPaymentOrCredits(Guid billId)
        {
            // Same sum rule as for invoices, using the consolidated bill's Payments and Credits
            // fields.
            decimal payment = NorleNiaBase.ParseDecimal(_requestManager.GetFieldValue(billId, (int)CBTableEnum.ConsolidatedBill, (int)ConsolidatedBill.Payments), 0);
            decimal credits =
                NorleNiaBase.ParseDecimal(_requestManager.GetFieldValue(billId, (int)CBTableEnum.ConsolidatedBill, (int)ConsolidatedBill.Credits), 0);
            return payment + credits > 0 ? true : false;
        }

        /// <summary>
        /// Checks if the consolidated bill has a non-zero balance.
        /// </summary>
        /// <param name="billId">Source consolidated bill guid id.</param>
        public bool CheckConsolidatedBillHasBalance(Guid billId)
        {
            bool hasBalance = false;
            // The second argument here is -1 rather than the 0 used for payments, so a balance
            // that parses to nothing but this argument counts as non-zero.
            if (NorleNiaBase.ParseDecimal(_requestManager.GetFieldValue(billId, (int)CBTableEnum.ConsolidatedBill, (int)ConsolidatedBill.Balance), -1) != 0)
            {
                hasBalance = true;
            }
            return hasBalance;
        }

        /// <summary>
        /// Checks if the invoice has a non-zero balance.
        /// </summary>
        /// <param name="invoiceId">Source invoice guid id.</param>
        public bool CheckInvoiceHasBalance(Guid invoiceId)
        {
            bool hasBalance = false;
            // Same rule as the consolidated bill check: any value other than 0, positive or
            // negative, means a balance.
            if (NorleNiaBase.ParseDecimal(_requestManager.GetFieldValue(invoiceId, (int)CBTableEnum.Invoice, (int)Invoice.Balance), -1) != 0)
            {
                hasBalance = true;
            }
            return hasBalance;
        }

        /// <summary>
        /// Checks if the entry is paid in full.
        /// </summary>
        /// <param name="entryGuid">Entry guid id.</param>
        public bool CheckPaidInFull(Guid entryGuid)
        {
            // The paid-in-full decision is made entirely by the request manager.
            return _requestManager.GetPaidInFullStatus(entryGuid);
        }
        #endregion

        /// <summary>
        /// Validates line items, throws an exception if required fields are missing
        /// </summary>
        public void ValidateLineItem(LineItemModel lineItem)
        {
            // A line item needs either an account alone, or both a valid LinkedObjectId and a
            // valid ProductId. No account with only a product fails here.
            if (!lineItem.AccountId.HasValue)
            {
                if (!(NorleNiaBase.IsGuidValid(lineItem.LinkedObjectId) && NorleNiaBase.IsGuidValid(lineItem.ProductId)))
                {
                    throw new Exception("All Line Items must have either an Account, or a combination of a Matter and a Product.");
                }
            }
            if (lineItem.AccountId.HasValue)
            {
                // An account with either a LinkedObjectId or a ProductId fails, so the two shapes
                // never mix.
                if ((NorleNiaBase.IsGuidValid(lineItem.LinkedObjectId) || NorleNiaBase.IsGuidValid(lineItem.ProductId)))
                {
                    throw new Exception("Line Items cannot have both an Account and a Matter or Product.");
                }
            }
            // Runs only for line items that passed the checks above with a product; the product is
            // looked up and must still return a valid ObjectId.
            if (NorleNiaBase.IsGuidValid(lineItem.ProductId))
            {
                var refs = _requestManager.GetBillingProduct(lineItem.ProductId);

                if (!NorleNiaBase.IsGuidValid(refs.ObjectId))
                {
                    throw new Exception("One or more Line Items have Products that do not exist anymore.");
                }
            }
        }

        /// <summary>
        /// Updates the Linked Object of a BillingEntry.
        /// </summary>
        public void UpdateLinkedObject(Guid objectId, Guid linkedObjectId, int linkedType = -1)
        {
            // The default of -1, or any type of 0 or below, falls back to the billable object type
            // read at construction, which can itself be 0.
            if (linkedType <= 0)
            {
                linkedType = _billableObjectType;
            }

            _requestManager.UpdateLinkedObject(objectId, linkedObjectId, linkedType);
        }

        /// <summary>
        /// Gets a list of all line item fields that should be saved to the server, including field values
        /// </summary>
        public CBKeyValuePairCollection GetChangedLineItemFields(Guid? invoiceId, Guid? vendorBillId, Guid? checkGuid, LineItemModel lineItem)
        {
            // The id arguments may be null; Nullable ToString gives an empty string for null, so
            // an absent invoice, vendor bill or check is sent as an empty value.
            int matterObjectType = _billableObjectType;
            int timeEntryType = _settings.MainSettings.TimeSheetSettings.BillingEntryBillableObjectItemType;
            var returnValue = new CBKeyValuePairCollection();

            // Add invoice, vendor bill and check fields
            returnValue.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.Invoice), Value = invoiceId.ToString() });
            returnValue.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.VendorBillGuid), Value = vendorBillId.ToString() });
            returnValue.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, (int)BillingEntry.CheckGuid), Value = checkGuid.ToString() });

            // Only grid fields flagged ValueChanged are sent, so unchanged values stay as stored.
            // Rate and ActualRate values are converted to decimal and sent in "F8", so "10"
            // becomes "10.00000000"; other fields are sent as their raw values.
            returnValue.AddRange((from gridField in lineItem.GridFields
                                  where gridField.ValueChanged
                                  select new { gridField, fieldValue = gridField.ItemType == (int)BillingEntry.Rate || gridField.ItemType == (int)BillingEntry.ActualRate ? Convert.ToDecimal(gridField.Value).ToString("F8", CultureInfo.InvariantCulture) : gridField.Value }).Select(a => new CBKeyValuePair
                                  {
                                      Key = NorleNiaBase.GetFieldId((int)CBTableEnum.BillingEntry, a.gridField.ItemType),
                                      Value = a.fieldValue
                                  }));

            return returnValue;
        }

        /// <summary>
        /// Saves a single LineItem to the server
        /// </summary>
        public CBObjectData SaveLineItem(Guid? invoiceId, LineItemModel lineItem, Guid? pausedCalcResultId = null, Guid? vendorBillId = null, Guid? checkGuid = null, bool onlyValidate = false)
        {
            // Validation comes first and throws on a bad line item, so nothing is saved for it.
            ValidateLineItem(lineItem);

            // Guid.Empty ids are turned into null so they are sent as empty strings rather than an
            // all-zero guid; the same holds for vendor bill and check ids below.
            if (invoiceId != null && invoiceId.Value == Guid.Empty)
            {
                invoiceId = null;
            }

            if (vendorBillId != null && vendorBillId.Value == Guid.Empty)
            {
                vendorBillId = null;
            }

            if (checkGuid != null && checkGuid.Value == Guid.Empty)
            {
                checkGuid = null;
            }


            // necessary data object
            var objectData = new CBObjectInfo { ObjectId = lineItem.ID, ObjectType = (int)CBTableEnum.BillingEntry, ParentId = invoiceId.ToString() };

            Guid lineItemGuid = NorleNiaBase.ParseGuid(lineItem.ID);

            // setup our collection
            var saveFields = GetChangedLineItemFields(invoiceId, vendorBillId, checkGuid, lineItem);

            // With onlyValidate true the manager is asked only to validate, and the follow-up
            // updates below are skipped.
            var serverReturn = _requestManager.SaveObject(objectData, saveFields, false, pausedCalculationResultsId: pausedCalcResultId,
                onlyValidate: onlyValidate);

            // Follow-up updates run only after a real save that returned an object; the id comes
            // from the server's result, so a new line item gets its new id.
            if (!onlyValidate && serverReturn != null)
            {
                Guid gId = NorleNiaBase.ParseGuid(serverReturn.ID);
                // Only time line items get their rate type and source rate table recorded.
                if (lineItem.Class == (int)TimeExpenseType.Time)
                {
                    _requestManager.UpdateTimeEntryRateSource(gId, lineItem.RateType, lineItem.SourceRateTableId);
                }

                // No type is passed, so the linked object is stored with the billable object type
                // from construction.
                UpdateLinkedObject(gId, lineItem.LinkedObjectId);
            }

            // The result from the manager is returned as is, including null when nothing came
            // back.
            return serverReturn;
        }
    }

}
