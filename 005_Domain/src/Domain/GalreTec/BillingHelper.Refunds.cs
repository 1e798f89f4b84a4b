/*
 * Saves refunds, vendor bill refunds and tax group links through the shared _requestManager, and
 * fills invoice models with the data and payment options needed to show a bill. The save methods
 * build key/value field collections keyed by per-object field ids and send them to SaveObject; a
 * new header is saved first so its returned id can link child records. The invoice methods read
 * _settings and server settings to decide which summaries, statements and pay options to attach.
 * PrepareModelBillPayOptions calls DetermineIfShowPaymentButton before it builds options.
 * PrepareModelForViewing and GetMatterStatementOfAccount work together to build the matter
 * statement and remittance copy.
 */
using Mesa;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Domain.GalreTec
{
    /// <summary>
    /// The logic for how to manipulate required information before sending/receiving from the API
    /// </summary>
    public partial class BillingHelper : IBillingHelper
    {
        /// <summary>
        /// Compares the original group with the requested one and issues at most two LinkObjects
        /// calls. Every id in the new member list is sent with true, even ids already in the
        /// original group. Ids present only in the original group are sent with false. Example:
        /// original {A,B} and new {B,C} give true for {B,C} and false for {A}.
        /// </summary>
        public void UpdateTaxGroupMembers(TaxItemModel taxItemModel, TaxItemModel[] originalGroup, Guid taxItemId)
        {
            var newGroupMemberIds = new List<Guid>();
            var removedGroupMemberIds = new List<Guid>();

            // A null original group means nothing can be unlinked; only the new members are
            // linked.
            if (originalGroup != null)
            {
                foreach (var member in originalGroup)
                {
                    removedGroupMemberIds.Add(member.ObjectId);
                }
            }

            // A null TaxGroupMembers list leaves every original member in the removal list, so the
            // whole original group is unlinked.
            if (taxItemModel.TaxGroupMembers != null)
            {
                foreach (var group in taxItemModel.TaxGroupMembers)
                {
                    newGroupMemberIds.Add(group.ObjectId);
                    removedGroupMemberIds.Remove(group.ObjectId);
                }
            }

            // Empty lists are skipped, so no LinkObjects call is made for a set with nothing in
            // it.
            if (newGroupMemberIds.Count > 0)
            {
                _requestManager.LinkObjects(taxItemId, true, newGroupMemberIds.ToArray());
            }

            if (removedGroupMemberIds.Count > 0)
            {
                _requestManager.LinkObjects(taxItemId, false, removedGroupMemberIds.ToArray());
            }
        }

        /// <summary>
        /// Runs the same SaveRefund call twice: first with the flag set to true as a validation
        /// pass, then with false to store. A non-empty message from either pass throws before
        /// anything else happens. The object returned by the second pass is handed back to the
        /// caller.
        /// </summary>
        public Refund SaveRefund(Refund refund)
        {
            string message = string.Empty;

            // The return value of the validation pass is ignored; only the out message decides
            // whether to continue.
            _requestManager.SaveRefund(refund, true, out message); //validate

            if (!string.IsNullOrEmpty(message))
            {
                throw new Exception(message);
            }

            // The out parameter overwrites the earlier message, so only this call's message is
            // checked below.
            Refund updatedRefund = _requestManager.SaveRefund(refund, false, out message);

            if (!string.IsNullOrEmpty(message))
            {
                throw new Exception(message);
            }

            return updatedRefund;
        }

        /// <summary>
        /// Maps the refund onto SaveCheck's positional parameters and passes null for those a
        /// refund does not use. The refund date is sent as an ISO string and the refund id is
        /// passed as the linked object. The method returns the Guid that SaveCheck returns.
        /// </summary>
        public Guid SaveRefundCheck(Refund refund)
        {
            return SaveCheck(refund.CheckId, DateMethods.ToIsoString(refund.RefundDate), refund.AccountId, refund.RefundAmount, null, refund.ClientId, null, null, null, refund.RefundId, refund.Notes, true, refund.ReferenceNumber, toBePrinted: refund.ToBePrinted);
        }

        /// <summary>
        /// Builds the refund header fields and saves the header first when it is new, to obtain its
        /// id. It then saves each distribution against that id and queues unallocated payments for
        /// a prepaid-account update. Finally it saves the header again with the check id added. The
        /// same refund instance is modified along the way (id, ToBePrinted, distribution ids) and
        /// returned.
        /// </summary>
        public VendorBillRefund SaveVendorBillRefund(VendorBillRefund refund)
        {
            var isNew = true;
            GetVendorBillPaymentSettings();
            var fieldVals = new CBKeyValuePairCollection();
            // Stays -1 unless the payment loop below looks up a vendor's default prepaid account.
            var prepaidAccountID = -1;

            var objectInfo = new Models.CBObjectInfo() { ObjectType = CBObjectType.VendorBillRefund };
            List<MesaUtilities.VendorModels.VendorBillPaymentUnallocated> unallocatedpayments = new List<MesaUtilities.VendorModels.VendorBillPaymentUnallocated>();

            // For an existing refund, the id on objectInfo makes later saves target that record.
            // Objects listed in ToBeDeleted are deleted before any field is sent.
            if (refund.RefundId != Guid.Empty)
            {
                objectInfo.ObjectId = refund.RefundId.ToString();
                isNew = false;

                // Firstly remove any
                if (refund.ToBeDeleted != null)
                {
                    foreach (var item in refund.ToBeDeleted)
                    {
                        _requestManager.DeleteObject(item);
                    }
                }
            }

            // Each key comes from GetFieldId with the object type and a field enum, so field order
            // in the collection does not matter to the lookup.
            fieldVals.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(CBObjectType.VendorBillRefund, (int)VendorBillRefundFields.VendorRefunds),
                Value = refund.VendorId.ToString()
            });

            // DateTime.MinValue is treated as no date and sent as an empty string instead of a
            // formatted date.
            fieldVals.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(CBObjectType.VendorBillRefund, (int)VendorBillRefundFields.RefundDate),
                Value = refund.RefundDate == DateTime.MinValue ? string.Empty : DateMethods.ToIsoString(refund.RefundDate)
            });

            // InvariantCulture keeps the decimal point fixed, so 12.5 is sent as "12.5" on a
            // server whose culture uses a comma.
            fieldVals.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(CBObjectType.VendorBillRefund, (int)VendorBillRefundFields.RefundAmount),
                Value = refund.RefundAmount.ToString(CultureInfo.InvariantCulture)
            });

            // When AccountId equals -999, the account field is left out of the collection entirely
            // rather than sent empty.
            if (refund.AccountId != -999)
            {
                fieldVals.Add(new CBKeyValuePair()
                {
                    Key = NorleNiaBase.GetFieldId(CBObjectType.VendorBillRefund, (int)VendorBillRefundFields.Account),
                    Value = refund.AccountId.ToString()
                });
            }

            fieldVals.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(CBObjectType.VendorBillRefund, (int)VendorBillRefundFields.RefundType),
                Value = string.IsNullOrEmpty(refund.RefundType) ? string.Empty : refund.RefundType.ToString()
            });

            fieldVals.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(CBObjectType.VendorBillRefund, (int)VendorBillRefundFields.ReferenceNumber),
                Value = string.IsNullOrEmpty(refund.ReferenceNumber) ? string.Empty : refund.ReferenceNumber.ToString()
            });

            fieldVals.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(CBObjectType.VendorBillRefund, (int)VendorBillRefundFields.Notes),
                Value = string.IsNullOrEmpty(refund.Notes) ? string.Empty : refund.Notes
            });

            // The print flag is forced off unless RefundType is exactly "Check". This ordinal
            // comparison is case-sensitive, so "check" also clears it. The change is written back
            // onto the caller's refund.
            if (refund.RefundType != "Check")
            {
                refund.ToBePrinted = false;
            }
            // bool.ToString sends "True" or "False".
            fieldVals.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(CBObjectType.VendorBillRefund, (int)VendorBillRefundFields.Print),
                Value = (refund.ToBePrinted).ToString()
            });

            // Only a new refund is saved here, without the check field. If the save returns null,
            // RefundId stays empty and the whole child section below is skipped.
            if (isNew)
            {
                var data = _requestManager.SaveObject(objectInfo, fieldVals, false);

                if (data != null)
                {
                    refund.RefundId = new Guid(data.ID);
                    objectInfo.ObjectId = refund.RefundId.ToString();
                }
            }

            // Distributions, payments and the second header save all need a refund id, so they run
            // only once one exists.
            if (refund.RefundId != Guid.Empty)
            {
                // On a new refund, every distribution is created as a new object even if item.Id
                // is set. On an existing refund, items with an Id update their stored record.
                foreach (var item in refund.Distributions)
                {
                    var distfieldVals = new CBKeyValuePairCollection();
                    var distObjectInfo = new Models.CBObjectInfo() { ObjectType = CBObjectType.VendorBillRefundDistribution };
                    if (!isNew && item.Id != Guid.Empty)
                    {
                        distObjectInfo.ObjectId = item.Id.ToString();
                    }

                    distfieldVals.Add(new CBKeyValuePair()
                    {
                        Key = NorleNiaBase.GetFieldId(CBObjectType.VendorBillRefundDistribution, (int)VendorBillRefundDistributionFields.VendorBillRefund),
                        Value = refund.RefundId.ToString()
                    });

                    distfieldVals.Add(new CBKeyValuePair()
                    {
                        Key = NorleNiaBase.GetFieldId(CBObjectType.VendorBillRefundDistribution, (int)VendorBillRefundDistributionFields.VendorBillPaymentUnallocated),
                        Value = item.UnallocatedId.ToString()
                    });

                    distfieldVals.Add(new CBKeyValuePair()
                    {
                        Key = NorleNiaBase.GetFieldId(CBObjectType.VendorBillRefundDistribution, (int)VendorBillRefundDistributionFields.Amount),
                        Value = item.Amount.ToString(CultureInfo.InvariantCulture)
                    });

                    var data = _requestManager.SaveObject(distObjectInfo, distfieldVals, false);
                    // The id returned by the save replaces item.Id, so the caller gets back the
                    // stored ids of newly created distributions.
                    item.Id = NorleNiaBase.ParseGuid(data.ID);
                }

                // Only payments whose PrepaidAccountId is -1 are queued. A vendor payment with a
                // VendorId gets that vendor's default prepaid account, its unallocated id and the
                // update flag. Any other queued payment is added as a default-constructed model.
                foreach (var payment in refund.Payments)
                {
                    MesaUtilities.VendorModels.VendorBillPaymentUnallocated model = new MesaUtilities.VendorModels.VendorBillPaymentUnallocated();
                    if (payment.PrepaidAccountId == -1)
                    {
                        if(payment.ObjectType == "Vendor"  && payment.VendorId != Guid.Empty)
                        {
                            prepaidAccountID = _requestManager.GetDefaultPrepaidAccountForObject(payment.VendorId);
                            model.AccountId = prepaidAccountID;
                            model.Id = payment.UnallocatedId;

                            model.UpdatePrepaidAccountId = true;
                        }
                        unallocatedpayments.Add(model);
                    }
                   
                }

                // The batch save runs once for all queued payments and is skipped when none were
                // queued.
                if(unallocatedpayments.Count > 0)
                {
                    _requestManager.SaveVendorBillPaymentsUnallocated(unallocatedpayments);
                }

                // The check field is appended to the same header collection built above, so the
                // next save resends every header field plus the check id.
                if (refund.CheckId != Guid.Empty)
                {
                    fieldVals.Add(new CBKeyValuePair()
                    {
                        Key = NorleNiaBase.GetFieldId(CBObjectType.VendorBillRefund, (int)VendorBillRefundFields.Check),
                        Value = refund.CheckId.ToString()
                    });
                }

                // objectInfo now carries the refund id in both branches, so for a new refund this
                // updates the header created earlier rather than creating a second one.
                if (!isNew)
                {
                    _requestManager.SaveObject(objectInfo, fieldVals, false);
                }
                else
                {
                    _requestManager.SaveObject(objectInfo, fieldVals, false);
                }
            }

            return refund;
        }

        /// <summary>
        /// Passes both arguments straight to the request manager and returns its result unchanged.
        /// </summary>
        public CBObjectData GetPaymentCreditForDistributedUnallocatedPayment(int unallocatedPaymentId, decimal distributedAmount)
        {
            return _requestManager.GetPaymentCreditForDistributedUnallocatedPayment(unallocatedPaymentId, distributedAmount);
        }

        /// <summary>
        /// Fills derived parts of the invoice in a fixed order, and each step is switched by an
        /// invoice setting. Steps cover a possible prebill payoff, the matter statement, the
        /// remittance copy, staff and expense summaries, the flat-rate summary and the latest
        /// invoice id. Line items are grouped last, after every summary has been set.
        /// </summary>
        public void PrepareModelForViewing(ref MesaUtilities.InvoiceModels.InvoiceModel model)
        {
            var invoiceId = model.InvoiceId;
            // The prebill template is used only when the setting is on and this invoice is itself
            // a prebill.
            model.IsUsingPrebillTemplate = _settings.MainSettings.InvoiceSettings.UsePrebillTemplate && model.IsPrebill;

            //Generate Possible Payoffs and Merge balances
            if (model.IsUsingPrebillTemplate && model.Balance > 0)
            {
                if (model.AutoApplyCredits || model.AutoApplyPayments)
                {
                    // A payoff is generated only for a prebill-template invoice with a positive
                    // balance that auto-applies credits or payments. The result is merged into the
                    // model, not returned.
                    var possiblePrebillPayOff = _requestManager.GeneratePossiblePrebillPayoff(invoiceId, model.IssueDate, model.Balance);
                    model.MergePossiblePayoff(possiblePrebillPayOff);
                }
            }

            if (_settings.MainSettings.InvoiceSettings.PrintMatterStatementOfAccount)
            {
                if (model.Case != null && model.Case != Guid.Empty)
                {
                    // Create the AOC for the matter and then filter out the invoices for the statement
                    model.StatementOfAccount = GetMatterStatementOfAccount(model.Case, model.Casename, model);
                }
            }

            if (_settings.MainSettings.InvoiceSettings.PrintMatterRemittanceCopy)
            {
                if (model.Case != null && model.Case != Guid.Empty)
                {
                    MesaUtilities.InvoiceModels.StatementOfAccount aoc = null;
                    // The remittance copy reuses the statement built by the step above through
                    // Clone. It fetches a new statement only when that step did not run, so the
                    // two blocks must stay in this order.
                    if (model.StatementOfAccount == null)
                    {
                        aoc = GetMatterStatementOfAccount(model.Case, model.Casename, model);
                    }
                    else
                    {
                        aoc = model.StatementOfAccount.Clone();
                    }

                    if (aoc != null)
                    {
                        model.RemittanceCopy = new RemittanceCopy(aoc);
                    }
                }

            }

            if (_settings.MainSettings.InvoiceSettings.PrintStaffSummary)
            {
                // The group-by-rate setting is passed through, so the same summary call can
                // produce either grouping.
                model.setStaffSummary(_settings.MainSettings.InvoiceSettings.GroupStaffSummaryByRate);
            }

            if (_settings.MainSettings.InvoiceSettings.PrintExpenseSummary)
            {
                model.setExpenseSummary();
            }

            if (model.isFlatRate && model.UseFlatRateSummary)
            {
                // The flat-rate summary needs both the flat-rate flag and the model's own opt-in.
                model.CreateFlatRateSummary(model.Case);
            }

            // Set the latest version of the bill
            if (_settings.MainSettings.InvoiceSettings.IsRealTimeWebCopy && model.IsPosted)
            {
                // With real-time web copies, a posted invoice points at the matter's latest
                // invoice. Otherwise the model points at itself, using the id captured at the
                // start.
                model.LatestInvoiceId = _requestManager.GetLatestInvoiceForMatter(model.Case, true);
            }
            else
            {
                model.LatestInvoiceId = invoiceId;
            }

            model.GroupLineItems();
        }

        /// <summary>
        /// Starts from whether the processor is active and shows the button by default, then turns
        /// the button off for each blocking case. The server allocation check is called only if the
        /// button is still on after those checks.
        /// </summary>
        private void DetermineIfShowPaymentButton(MesaUtilities.InvoiceModels.InvoiceModel model)
        {
            var usePrebills = _requestManager.GetServerSettingBool(MesaSysSettingsKeys.UsePrebills, false);
            model.ShowPaymentButton = model.PaymentProcessor.Active && model.PaymentProcessor.GeneralSettings.PayButtonByDefault;

            // If payment processor settings has replenishment required and not allowed then do not show payment options
            if ((model.TotalTrustReplenishmentRequired > 0 && !model.PaymentProcessor.AccountType.HasFlag(PaymentProcessorAccountType.Trust)) || (usePrebills && !model.IsPosted))
            {
                model.ShowPaymentButton = false;
            }

            // Line items linked to something other than the matter can hide the button. It is
            // hidden when no line item is linked to the matter, or when a misc item has the same
            // product and user as the main item. Example: main item product P, user U; a misc item
            // P/U hides the button, while Q/U leaves it.
            var miscLineItems = model.LineItems.FindAll(x => x.LinkedObjectId != model.Case);
            if (miscLineItems.Count() > 0)
            {
                // Find returns the first item linked to the matter, or null if none is.
                var mainLineItem = model.LineItems.Find(x => x.LinkedObjectId == model.Case);

                foreach (var lineItem in miscLineItems)
                {
                    if (mainLineItem == null || (lineItem.ProductId == mainLineItem.ProductId && lineItem.User == mainLineItem.User))
                    {
                        model.ShowPaymentButton = false;
                        break;
                    }
                }
            }

            // Only show payment button if the user has permission to allocate payments
            if (model.ShowPaymentButton == true)
            {
                string message;
                // The validation message is discarded; only the boolean result replaces the flag.
                model.ShowPaymentButton = _requestManager.ValidateInvoiceForAllocation(model.InvoiceId, out message);
            }
        }

        /// <summary>
        /// Settles the button first, then computes the amount due and appends the allowed pay
        /// options to BillPaymentOptions without clearing it. Example, with CurrentCharges not
        /// selected: AR 100, trust replenishment 50 and retainer 20 give 170. AR -30, trust 50 and
        /// retainer 20 give 70, because a negative AR is ignored when trust replenishment is due.
        /// With no trust replenishment, AR -30 plus retainer 20 gives -10, so no options are added.
        /// </summary>
        public void PrepareModelBillPayOptions(MesaUtilities.InvoiceModels.InvoiceModel model)
        {
            DetermineIfShowPaymentButton(model);

            string label = "Outstanding Balance";
            var balancedue = 0M;
            decimal? ArBalanceDue = null;
            var trustcount = model.TrustAccounts.Count() > 0 ? model.TrustAccounts.Where(x => !x.IsRetainer && x.TrustReplenishmentRequired > 0).Count() : 0;
            var retainercount = model.TrustAccounts.Count() > 0 ? model.TrustAccounts.Where(x => x.IsRetainer && x.TrustReplenishmentRequired > 0).Count() : 0;

            // When CurrentCharges is the selected option, AR is never fetched and ArBalanceDue
            // stays null. The amount due is then just this invoice's balance.
            if (model.PaymentProcessor.GeneralSettings.SelectedOptions != PaymentOptions.CurrentCharges)
            {
                // Without a matter, balancedue stays 0 and no options are added.
                if (model.Case != null && model.Case != Guid.Empty)
                {
                    ArBalanceDue = _requestManager.GetBillableArBalance(model.Case);
                    if (model.TotalTrustReplenishmentRequired > 0)
                    {
                        if (ArBalanceDue.Value > 0)
                        {
                            balancedue = ArBalanceDue.Value + model.TotalTrustReplenishmentRequired;
                        }
                        else
                        {
                            balancedue = model.TotalTrustReplenishmentRequired;
                        }
                    }
                    else
                    {
                        balancedue = ArBalanceDue.Value;
                    }

                    if (model.TotalRetainerReplenishmentRequired > 0)
                    {
                        balancedue += model.TotalRetainerReplenishmentRequired;
                    }
                }
            }
            else
            {
                balancedue = model.Balance;
            }

            // Any trust or retainer replenishment renames the outstanding-balance option, even
            // when the amount comes from the invoice balance alone.
            if (model.TotalTrustReplenishmentRequired > 0 || model.TotalRetainerReplenishmentRequired > 0)
            {
                label = "Amount Due";
            }

            if (balancedue > 0)
            {
                if (model.PaymentProcessor.GeneralSettings.OutstandingBalance)
                {
                    model.BillPaymentOptions.Add(new MesaUtilities.InvoiceModels.BillPaymentOption { Option = PaymentOptions.OutstandingBalance, Name = label, MaxAmount = balancedue });
                }

                if (model.PaymentProcessor.GeneralSettings.CurrentCharges)
                {
                    // Current charges are offered when AR was not fetched or is positive. Their
                    // cap is the invoice balance, not balancedue.
                    if (ArBalanceDue == null || ArBalanceDue.Value > 0)
                    {
                        model.BillPaymentOptions.Add(new MesaUtilities.InvoiceModels.BillPaymentOption { Option = PaymentOptions.CurrentCharges, Name = "Current Charges", CurrentBillOnly = true, MaxAmount = model.Balance });
                    }
                }

                if (model.PaymentProcessor.GeneralSettings.OtherAmount && balancedue > 0)
                {
                    model.BillPaymentOptions.Add(new MesaUtilities.InvoiceModels.BillPaymentOption { Option = PaymentOptions.OtherAmount, Name = "Other", MaxAmount = balancedue });
                }
            }

            // If there are Bill Pay Options but all of the options are not allowed then show the outstanding balance option anyway
            if (model.BillPaymentOptions.CollectionIsNullOrEmpty() && balancedue > 0)
            {
                // The fallback adds the option only when nothing else was added and the collection
                // was empty beforehand.
                model.BillPaymentOptions.Add(new MesaUtilities.InvoiceModels.BillPaymentOption { Option = PaymentOptions.OutstandingBalance, Name = label, MaxAmount = balancedue });
            }
        }

        /// <summary>
        /// Applies the single-invoice button and option rules across all invoices of a consolidated
        /// bill and sums their amounts. A null or empty invoice list skips everything, hides the
        /// button and adds no options.
        /// </summary>
        public void PrepareModelConsolidatedBillPayOptions(ConsolidatedBillPrintModel model)
        {
            if (!model.Invoices.CollectionIsNullOrEmpty())
            {
                var label = "Outstanding Balance";
                var usePrebills = _requestManager.GetServerSettingBool(MesaSysSettingsKeys.UsePrebills, false);
                model.ShowPaymentButton = model.PaymentProcessor.Active && model.PaymentProcessor.GeneralSettings.PayButtonByDefault;

                // The button is hidden when trust replenishment is due but the processor lacks the
                // Trust account flag. It is also hidden when prebills are on and either the
                // consolidated bill or any of its invoices is unposted.
                if ((model.TotalTrustReplenishment > 0 && !model.PaymentProcessor.AccountType.HasFlag(PaymentProcessorAccountType.Trust)) ||
                    (usePrebills && (model.Invoices.Any(i => !i.IsPosted) || !model.IsPosted)))
                {
                    model.ShowPaymentButton = false;
                }

                // Do not show payment if Consolidated type payment with tax allocated first
                if (model.ShowPaymentButton && _requestManager.GetObjectSettings<PaymentProcessorSettings>(model.InvoiceId, 6908).GeneralSettings.DoConsolidatedBillTypeFirstPayments && model.TotalTax != 0)
                {
                    // The settings lookup runs only while the button is still on, because &&
                    // short-circuits. The bill is then blocked whenever it has non-zero tax.
                    model.ShowPaymentButton = false;
                }

                // Only show payment button if the user has permission to allocate payments
                if (model.ShowPaymentButton == true)
                {
                    string message;
                    // Each invoice is validated in turn, and the loop stops at the first failure,
                    // which leaves the button hidden.
                    foreach (var invoice in model.Invoices)
                    {
                        model.ShowPaymentButton = _requestManager.ValidateInvoiceForAllocation(invoice.InvoiceId, out message);
                        if (!model.ShowPaymentButton)
                        {
                            break;
                        }
                    }
                }

                var balancedue = 0M;
                decimal? ArBalanceDue = null;
                // ArBalanceDue ends up holding only the last invoice's AR, so this running total
                // of positive AR values decides the current-charges option.
                var positiveArBalanceTotal = 0M;

                var trustcount = model.Invoices.Count(i => i.TrustAccounts.Count() > 0) > 0 ? model.Invoices.Sum(i => i.TrustAccounts.Where(x => !x.IsRetainer && x.TrustReplenishmentRequired > 0).Count()) : 0;
                var retainercount = model.Invoices.Count(i => i.TrustAccounts.Count() > 0) > 0 ? model.Invoices.Sum(i => i.TrustAccounts.Where(x => x.IsRetainer && x.TrustReplenishmentRequired > 0).Count()) : 0;

                if (model.PaymentProcessor.GeneralSettings.SelectedOptions != PaymentOptions.CurrentCharges)
                {
                    // Each invoice with a matter adds to balancedue by the same rule as the
                    // single-invoice case. Example: AR 100 with no trust, then AR -40 with trust
                    // 60, gives 100 + 60 = 160, with a positive AR total of 100.
                    foreach (var invoice in model.Invoices)
                    {
                        if (invoice.Case != null && invoice.Case != Guid.Empty)
                        {
                            ArBalanceDue = _requestManager.GetBillableArBalance(invoice.Case);

                            if (ArBalanceDue.Value > 0)
                            {
                                positiveArBalanceTotal += ArBalanceDue.Value;
                            }

                            if (invoice.TotalTrustReplenishmentRequired > 0)
                            {
                                if (ArBalanceDue.Value > 0)
                                {
                                    balancedue += ArBalanceDue.Value + invoice.TotalTrustReplenishmentRequired;
                                }
                                else
                                {
                                    balancedue += invoice.TotalTrustReplenishmentRequired;
                                }
                            }
                            else
                            {
                                balancedue += ArBalanceDue.Value;
                            }

                            if (invoice.TotalRetainerReplenishmentRequired > 0)
                            {
                                balancedue += invoice.TotalRetainerReplenishmentRequired;
                            }
                        }
                    }
                }
                else
                {
                    // With CurrentCharges selected, the amount due is the sum of all invoice
                    // balances and no AR is fetched.
                    balancedue = model.Invoices.Sum(i => i.Balance);
                }

                if (model.TotalTrustReplenishment > 0 || model.TotalRetainerReplenishment > 0)
                {
                    label = "Amount Due";
                }

                if (balancedue > 0)
                {
                    if (model.PaymentProcessor.GeneralSettings.OutstandingBalance)
                    {
                        model.BillPaymentOptions.Add(new MesaUtilities.InvoiceModels.BillPaymentOption { Option = PaymentOptions.OutstandingBalance, Name = label, MaxAmount = balancedue });
                    }

                    if (model.PaymentProcessor.GeneralSettings.CurrentCharges)
                    {
                        // Current charges are offered when AR was not fetched or any invoice has
                        // positive AR. Their cap is the sum of invoice balances.
                        if (ArBalanceDue == null || positiveArBalanceTotal > 0)
                        {
                            model.BillPaymentOptions.Add(new MesaUtilities.InvoiceModels.BillPaymentOption { Option = PaymentOptions.CurrentCharges, Name = "Current Charges", CurrentBillOnly = true, MaxAmount = model.Invoices.Sum(i => i.Balance) });
                        }
                    }

                    if (model.PaymentProcessor.GeneralSettings.OtherAmount && balancedue > 0)
                    {
                        model.BillPaymentOptions.Add(new MesaUtilities.InvoiceModels.BillPaymentOption { Option = PaymentOptions.OtherAmount, Name = "Other", MaxAmount = balancedue });
                    }
                }

                // If there are Bill Pay Options but all of the options are not allowed then show the outstanding balance option anyway
                if (model.BillPaymentOptions.CollectionIsNullOrEmpty() && balancedue > 0)
                {
                    model.BillPaymentOptions.Add(new MesaUtilities.InvoiceModels.BillPaymentOption { Option = PaymentOptions.OutstandingBalance, Name = label, MaxAmount = balancedue });
                }
                // Returning here keeps the button state computed above; the line below runs only
                // for a null or empty invoice list.
                return;
            }

            model.ShowPaymentButton = false;
        }

        /// <summary>
        /// Fetches the matter's bills, limited to posted ones unless the filter asks for all, and
        /// within the filter's entry dates when those are given. It then overlays the live totals
        /// of the passed invoice onto its matching bill. Finally it drops unposted bills when
        /// prebills are on and wraps the result as a statement labelled "Matter".
        /// </summary>
        public StatementOfAccount GetMatterStatementOfAccount(Guid matterId, string matterName, InvoiceModel invoiceModel = null, BillHistoryEntryFilter historyBillFilter = null)
        {
            bool? statementType = true; //Onlyposted
            DateTime? startEntryDate = null;
            DateTime? endEntryDate = null;

            if (historyBillFilter != null)
            {
                if (historyBillFilter.HistoryBillStatementOfAccountSetting == HistoryBillStatementOfAccountSetting.All)
                {
                    statementType = null;
                }

                if (historyBillFilter.StartEntryDate != null)
                {
                    // Each date bound is parsed only when the filter supplies it; a missing bound
                    // stays null and is passed as no limit.
                    startEntryDate = historyBillFilter.StartEntryDate.ParseDate();
                }

                if (historyBillFilter.EndEntryDate != null)
                {
                    endEntryDate = historyBillFilter.EndEntryDate.ParseDate();
                }
            }

            // Get all of the bills on the matter in chronological order
            var bills = _requestManager.GetInvoicesByMatter(matterId, statementType, minDate: startEntryDate, maxDate: endEntryDate).ToArray();

            // This only works for the prebill template
            // Incorporate the latest values from the invoice model since there may be some changes to the invoice that have not been posted yet such as a possible payoff
            if (invoiceModel != null)
            {
                // The whole array is scanned, so every bill with the model's id is overwritten.
                // Example: total 1000, unposted model interest 15 and balance 400 give total 1015
                // and payments 615. If the model is posted, interest is not added and payments
                // become 600.
                for (int i = 0; i < bills.Length; i++)
                {
                    if (bills[i].InvoiceId == invoiceModel.InvoiceId)
                    {
                        var bill = bills[i];

                        if (!invoiceModel.IsPosted)
                        {
                            bill.TotalAmount += invoiceModel.Interest;
                        }

                        bill.Balance = invoiceModel.Balance;
                        bill.PaymentsAmount = bill.TotalAmount - bill.Balance;
                    }
                }
            }

            var invoices = new List<MesaUtilities.Invoice>();

            //This is based on whether use prebills is enabled so that the new prebills show up here
            if (_requestManager.GetServerSettingBool(MesaSysSettingsKeys.UsePrebills, false))
            {
                // Include posted prebills aswell so that new prebills can be generated if new work is added a second time and so they do not get stuck at the bottom of the page
                invoices.AddRange(bills.ToList<MesaUtilities.Invoice>().Where(x => x.IsPosted || (invoiceModel != null && x.InvoiceId == invoiceModel.InvoiceId)));
            }
            else
            {
                // Without prebills, every fetched bill is kept as returned, in the order
                // GetInvoicesByMatter gave them.
                invoices.AddRange(bills);
            }

            return new MesaUtilities.InvoiceModels.StatementOfAccount(invoices, matterName, "Matter");
        }
    }
}
