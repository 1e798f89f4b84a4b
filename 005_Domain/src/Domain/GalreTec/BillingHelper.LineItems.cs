/*
 * Builds billing view models from server data fetched through _requestManager: vendor bills and
 * their line items, billing-history lines, trust transactions and products, with a pass-through
 * for saving payment credits. Most methods first split the grid settings into extra header and
 * line columns with GetAdditionalFields, then pass them as arrays to a request-manager call and
 * sort the returned lines by date. Field values on returned objects are read by numeric or string
 * field id and parsed with NorleNiaBase helpers that are given fallbacks such as -1, zero or
 * false. GetUnInvoicedLineItemsLinkedToObject and GetLineItem turn raw objects into LineItemModel.
 * The timing helpers share the instance field _totalTime, which grows with each WritePerformance
 * call until ShowTotalPerformance reports and clears it.
 */
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.ServiceModel;
using System.Web;
using System.Web.Hosting;
using Newtonsoft.Json;
using RestSharp;

namespace Domain.GalreTec
{
    public partial class BillingHelper : IBillingHelper
    {
        #region Bills

        public VendorBillModel GetVendorBillModel(VendorBillViewModel vendorBillViewModel)
        {
            // Start of the first timed stage; WritePerformance moves it forward after each stage.
            DateTime timeStamp = DateTime.Now;

            List<GridColumn> AdditionalFields;
            List<GridColumn> AdditionalLineFields;

            GetAdditionalFields(_settings.VendorGridSettings, out AdditionalFields, out AdditionalLineFields);

            // Model is this same returned object, so the settings and fields set below are written
            // onto the request manager's result.
            var result = _requestManager.GetVendorBillModelDetails(vendorBillViewModel.ParentId, AdditionalFields.ToArray(), AdditionalLineFields.ToArray(), _settings.MainSettings.InvoiceSettings.GroupPayments);

            VendorBillModel Model = result;
            Model.VendorBillGridSettings = _settings.VendorGridSettings;

            var tempLines = new List<LineItemModel>();
            var vendorSettings = _settings.MainSettings.VendorSettings;
            // get bill related information
            if (vendorBillViewModel.ParentId != Guid.Empty)
            {
                if (AdditionalLineFields.Count > 0)
                    AdditionalFields.AddRange(AdditionalLineFields);

                // This list becomes billRequest.Fields itself, so the configured ids added at 352
                // are appended to it.
                var fieldIds = new List<int> { 5601, 5602, 5655, 5695, 5697 };
                var billRequest = new ObjectListRequest
                {
                    ObjectIds = new List<Guid>{ vendorBillViewModel.ParentId },
                    ObjectType = vendorBillViewModel.ParentType,
                    Fields = fieldIds,
                    FieldIds = new List<string>()
                };

                var lineAdditionalFields = new List<int>();
                if (!string.IsNullOrEmpty(vendorSettings.AdditionalFields))
                {
                    // VendorSettings.AdditionalFields is a comma-separated list of integer ids,
                    // e.g. "5610,5611" appends 5610 and 5611; an entry that is not an integer
                    // makes Convert.ToInt32 throw.
                    lineAdditionalFields = vendorSettings.AdditionalFields.Split(',').Select(n => Convert.ToInt32(n)).ToList();
                    billRequest.Fields.AddRange(lineAdditionalFields);
                }

                string[] lineAdditionalFieldIds = null;
                if (!string.IsNullOrEmpty(vendorSettings.AdditionalFieldIds))
                {
                    // String field ids are separated by semicolons instead, and go into FieldIds
                    // rather than Fields.
                    lineAdditionalFieldIds = vendorSettings.AdditionalFieldIds.Split(';');
                    billRequest.FieldIds.AddRange(lineAdditionalFieldIds);
                }


                ObjectListResult billResult = _requestManager.ObjectListRequest(billRequest);
                WritePerformance("Getting Vendor Bill Fields", ref timeStamp);
                // Only the first returned object is read; when nothing comes back, the bill fields
                // and AdditionalFields stay as the details call left them.
                if (billResult != null && !NorleNiaBase.CollectionIsNullOrEmpty(billResult.Objects))
                {
                    var billObject = billResult.Objects[0];
                    Model.BillNumber = NorleNiaBase.ParseString(billObject.GetDataValue(5601));
                    // Time of day is dropped and the date is formatted with the current culture's
                    // short date pattern.
                    Model.IssueDate = NorleNiaBase.ParseDate(billObject.GetDataValue(5602)).Date.ToShortDateString();
                    Model.VendorId = NorleNiaBase.ParseGuid(billObject.GetDataValue(5655));
                    Model.VendorName = billObject.GetDisplayValue(5655);
                    Model.TaxItem = NorleNiaBase.ParseGuid(billObject.GetDataValue(5697));
                    
                    // Integer-id fields come first, then string-id fields, each in the order they
                    // were configured.
                    Model.AdditionalFields = new List<BasicField>();
                    foreach (var fieldInt in lineAdditionalFields)
                    {
                        Model.AdditionalFields.Add(billObject.GetField(fieldInt));
                    }
                    if (!NorleNiaBase.CollectionIsNullOrEmpty(lineAdditionalFieldIds))
                    {
                        foreach (var fieldGuid in lineAdditionalFieldIds)
                        {
                            Model.AdditionalFields.Add(billObject.GetField(fieldGuid));
                        }
                    }
                    WritePerformance("Filling VendorBill Model", ref timeStamp);

                }
            }

            // Maps each line-item column to the numeric field id it is read from; only the
            // linked-object field comes from settings.
            Model.LineItemConfig = new LineItemConfig() {
                Class = 2,
                Description = 1211,
                IsTaxable = 3203,
                IsFlatRate = 3257,
                Price = 3202,
                ActualPrice = 3270,
                ProductId = 3231,
                LocationId = 3298,
                Quantity = 3201,
                ActualQuantity = 3269,
                Date = 3252,
                Total = 3251,
                IsNonBillable = 3255,
                HideFromInvoice = 3256,
                LinkedObjectId = _settings.MainSettings.TimeSheetSettings.BillingEntryBillableObjectItemType,
                AccountId = 3280,
                CategoryId = 3299,
                DocumentId = 3217,
                SendWithBill = 3218
            };
            

            // When there are lines, they are copied and sorted by Date; OrderBy is stable, so
            // lines with equal dates keep the server's order.
            if (!NorleNiaBase.CollectionIsNullOrEmpty(Model.LineItems))
            {
                tempLines.AddRange(Model.LineItems);
                Model.LineItems = tempLines.OrderBy(x => x.Date).ToList();
            }

            // A null or empty list is replaced by a new empty one, so callers never receive null
            // LineItems.
            if (NorleNiaBase.CollectionIsNullOrEmpty(Model.LineItems))
            {
                Model.LineItems = new List<LineItemModel>();
            }

            // Reports the stages timed above and resets _totalTime for the next call.
            ShowTotalPerformance();
            return Model;

        }

        #endregion Bills

        #region BillEntries

        public List<LineItemModel> GetHistoryBillLineItems(BillHistoryEntryFilter filter)
        {
            // A null filter returns an empty list without contacting the server.
            if (filter != null)
            {
                // Both values are passed by ref, so the request manager advances startIndex and
                // can change pageSize; the loop keeps fetching pages until startIndex reaches
                // pageSize.
                int startIndex = 1, pageSize = 500;
                List<LineItemModel> lineItems = new List<LineItemModel>();

                List<GridColumn> AdditionalFields;
                List<GridColumn> AdditionalLineFields;

                GetAdditionalFields(_settings.InvoiceGridSettings, out AdditionalFields, out AdditionalLineFields);

                while (startIndex < pageSize)
                {
                    var tempLines = _requestManager.Get_GetHistoryBillEntries(filter, AdditionalFields.ToArray(), AdditionalLineFields.ToArray(), ref startIndex, ref pageSize);
                    lineItems.AddRange(tempLines);
                }

                lineItems = sortLineItems(lineItems);

                return lineItems;
            }

            return new List<LineItemModel>();
        }


        /// <summary>
        /// Each summary flag is checked on its own, so any combination of staff, expense and phase
        /// summaries can be set on the same model.
        /// </summary>
        public void GetHistoryBillSummary(ref InvoiceModel model, BillHistoryEntryFilter filterData)
        {
            if (filterData.ShowTimeKeeperSummary)
            {
                model.setStaffSummary(false);
            }

            if (filterData.ShowExpenseSummary)
            {
                model.setExpenseSummary();
            }

            if (filterData.ShowPhaseSummary)
            {
                model.setPhaseTableSummary();
            }
        }

        public List<LineItemModel> GetVendorBillLineItems(Guid invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterVendor, Guid? filterMatter, int start, int take, out int totalRows)
        {
            totalRows = 0;

            // An empty invoice id returns an empty page with totalRows 0 and makes no request.
            if (invoiceId == Guid.Empty)
                return new List<LineItemModel>();

            List<GridColumn> AdditionalFields;
            List<GridColumn> AdditionalLineFields;

            GetAdditionalFields(_settings.VendorGridSettings, out AdditionalFields, out AdditionalLineFields);

            var vendorBill = _requestManager.GetVendorBillLineItems(invoiceId, startDate, endDate, filterVendor, filterMatter, AdditionalFields.ToArray(), AdditionalLineFields.ToArray(), start, take);
            // totalRows is the server's count of all matching lines, not the size of this page, so
            // paging controls can use it.
            totalRows = vendorBill.TotalLineItemCount;

            // Sorting by Date only reorders lines within the page of take rows the server
            // returned.
            return vendorBill.LineItems.OrderBy(x => x.Date).ToList();
        }

        /// <summary>
        /// Unlike GetVendorBillLineItems, the invoice id is nullable and passed on unchecked.
        /// </summary>
        public List<LineItemModel> GetUnbilledVendorLineItems(Guid? invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterVendor, Guid? filterMatter, int start, int take, out int totalRows)
        {
            List<GridColumn> AdditionalFields;
            List<GridColumn> AdditionalLineFields;
            
            GetAdditionalFields(_settings.VendorGridSettings, out AdditionalFields, out AdditionalLineFields);

            totalRows = 0;
            var vendorBill = _requestManager.GetUnbilledVendorLineItems(invoiceId, startDate, endDate, filterVendor, filterMatter, AdditionalFields.ToArray(), AdditionalLineFields.ToArray(), start, take);
            totalRows = vendorBill.TotalLineItemCount;

            return vendorBill.LineItems.OrderBy(x => x.Date).ToList();
        }

        #endregion BillEntries

        #region Trust

        public AccountTransaction GetTrustTransaction(Guid transactionId)
        {
            var Model = new AccountTransaction();

            var Found = false;

            // Ids of the transaction fields requested for object type 35; each value read below
            // must be in this list.
            var plutoFields = new List<int>
            {
                3501, 3502, 3503, 3504, 3506, 3507, 3508, 3520, 3530, 3534, 3548,
                3539, 3540, 3541, 3549, 3533, 3509, 3573, 3521, 3522, 3505, 4903
            };

            var res = _requestManager.ObjectListRequest(new ObjectListRequest
            {
                ObjectIds = new List<Guid> { transactionId },
                ObjectType = 35,
                Fields = plutoFields
            });

            // When no object is returned, only the trust-account and trust-check lookups below can
            // fill the model.
            if (res != null && !NorleNiaBase.CollectionIsNullOrEmpty(res.Objects))
            {
                var Data = res.Objects[0];
                Model.TransactionId = Data.ObjectId;
                Model.PostedDate = NorleNiaBase.ParseDate(Data.GetDataValue(3501));
                Model.CreditAmount = NorleNiaBase.ParseDecimal(Data.GetDataValue(3502), decimal.Zero);
                Model.DebitAmount = NorleNiaBase.ParseDecimal(Data.GetDataValue(3503), decimal.Zero);
                Model.MethodType = NorleNiaBase.ParseString(Data.GetDataValue(3504));
                Model.TransactionType = NorleNiaBase.ParseString(Data.GetDataValue(3506));
                Model.Description = NorleNiaBase.ParseString(Data.GetDataValue(3507));
                Model.PayTo = NorleNiaBase.ParseString(Data.GetDataValue(3508));

                // Found is passed by ref to each ParseGuid call; its value is not read afterwards
                // in this method.
                Model.MatterId = NorleNiaBase.ParseGuid(Data.GetDataValue(3520), ref Found);
                Model.MatterName = NorleNiaBase.ParseString(Data.GetDisplayValue(3520));
                Model.InvoiceId = NorleNiaBase.ParseGuid(Data.GetDataValue(3530), ref Found);
                Model.InvoiceName = NorleNiaBase.ParseString(Data.GetDisplayValue(3530));
                Model.ContactId = NorleNiaBase.ParseGuid(Data.GetDataValue(3534), ref Found);
                Model.ContactName = NorleNiaBase.ParseString(Data.GetDisplayValue(3534));
                Model.TrustCheckGuid = NorleNiaBase.ParseGuid(Data.GetDataValue(3509), ref Found);
                Model.PaymentId = NorleNiaBase.ParseGuid(Data.GetDataValue(3548), ref Found);
                Model.RelatedTransactionId = NorleNiaBase.ParseGuid(Data.GetDataValue(3540), ref Found);
                Model.RelatedTransactionName = NorleNiaBase.ParseString(Data.GetDisplayValue(3540));
                // Voided and TrustAccountId are parsed from display values, unlike the
                // neighbouring ids which use data values.
                Model.Voided = NorleNiaBase.ParseBoolean(Data.GetDisplayValue(3541), false);
                Model.ReversalOf = NorleNiaBase.ParseGuid(Data.GetDataValue(4903), ref Found);
                // A missing or unparseable value becomes -1, which skips the trust-account lookup
                // at 582.
                Model.TrustAccountId = NorleNiaBase.ParseInteger(Data.GetDisplayValue(3549), -1);
                Model.PostedInvoice = NorleNiaBase.ParseGuid(Data.GetDataValue(3533), ref Found);
                Model.DepositId = NorleNiaBase.ParseGuid(Data.GetDataValue(3573));

                var BankAccountId = 0;
                // Zero marks no account; the name lookup costs a request, so it runs only for a
                // non-zero id.
                BankAccountId = NorleNiaBase.ParseInteger(Data.GetDataValue(3521), 0);
                if (BankAccountId != 0)
                {
                    Model.BankAccountId = BankAccountId;
                    Model.BankAccountName = _requestManager.GetAccountName(BankAccountId);
                }

                var LiabilityAccountId = 0;
                LiabilityAccountId = NorleNiaBase.ParseInteger(Data.GetDataValue(3522), 0);
                if (LiabilityAccountId != 0)
                {
                    Model.LiabilityAccountId = LiabilityAccountId;
                    Model.LiabilityAccountName = _requestManager.GetAccountName(LiabilityAccountId);
                }
            }

            // Set before the lookup so both have defined values when no trust account is found.
            Model.TrustAccountName = String.Empty;
            Model.IsRetainerTrustAccount = false;

            if (Model.TrustAccountId != -1)
            {
                List<TrustAccount> trustAccounts = new List<TrustAccount>();
                // Only the first account returned is used for the name and retainer flag.
                trustAccounts = _requestManager.GetTrustAccounts(Guid.Empty, Model.TrustAccountId, true, null);
                if (!NorleNiaBase.CollectionIsNullOrEmpty(trustAccounts))
                {
                    Model.TrustAccountName = trustAccounts.ElementAt(0).Name;
                    Model.IsRetainerTrustAccount = trustAccounts.ElementAt(0).IsRetainer;
                }
            }

            // Two further requests read fields 6103 and 6112 of the check object, type 61, only
            // when a check id is present.
            if (Model.TrustCheckGuid.HasValue && Model.TrustCheckGuid.Value != Guid.Empty)
            {
                Model.TrustCheckName = NorleNiaBase.ParseString(_requestManager.GetFieldValue(Model.TrustCheckGuid.Value, 61, 6103));
                Model.TrustCheckToBePrinted = NorleNiaBase.ParseBoolean(_requestManager.GetFieldValue(Model.TrustCheckGuid.Value, 61, 6112), false);
            }

            return Model;
        }

        #endregion Trust

        #region performance logging

        /// <summary>
        /// Measures the time since lastTimeStamp, adds it to _totalTime, and moves the stamp to now
        /// through ref so consecutive calls time consecutive stages.
        /// </summary>
        private void WritePerformance(string label, ref DateTime lastTimeStamp)
        {
            var Span = DateTime.Now - lastTimeStamp;
            WritePerfMsg(label, Span);
            lastTimeStamp = DateTime.Now;
            _totalTime += Span;
        }

        private void WritePerfMsg(string label, TimeSpan span)
        {
            // An empty label skips formatting the message.
            var msg = GetSpanString(span);
            if (!String.IsNullOrEmpty(label))
            {
                var timelog = string.Format("{0} - {1}", label, msg);
            }
        }

        private void ShowTotalPerformance()
        {
            var label = "Total Time Taken";
            WritePerfMsg(label, _totalTime);
            // Cleared so the next set of timed stages starts from zero.
            _totalTime = new TimeSpan();
        }

        /// <summary>
        /// Uses the span's components, not its totals, and adds only non-zero ones, e.g. 1 min 2
        /// sec 5 ms gives "1 min 2 sec 5.0000 ms "; hours are not shown and a span under one
        /// millisecond gives an empty string.
        /// </summary>
        private string GetSpanString(TimeSpan span)
        {
            var msg = string.Empty;
            if (span.Minutes > 0)
            {
                msg += String.Format("{0:N0} min ", span.Minutes);
            }
            if (span.Seconds > 0)
            {
                msg += String.Format("{0:N0} sec ", span.Seconds);
            }
            if (span.Milliseconds > 0)
            {
                msg += String.Format("{0:N4} ms ", span.Milliseconds);
            }
            return msg;
        }

        #endregion performance logging

        #region Generic

        /// <summary>
        /// Returns lines of LineItemType linked to ObjectId that have no invoice and no active
        /// timer, optionally limited to an inclusive date range.
        /// </summary>
        private List<LineItemModel> GetUnInvoicedLineItemsLinkedToObject(int LineItemType, Guid ObjectId, DateTime? DateRange_Start = null, DateTime? DateRange_End = null)
        {
            var lineItems = new List<LineItemModel>();

            // FilterItemList builds a server-side result set for the linked items; its ResultsId
            // and RowCount drive the request below.
            var Filter = _requestManager.FilterItemList(LineItemType, ObjectId);

            // StartIndex 1 with PageSize set to the filter's RowCount fetches every matching row
            // in one page.
            var lineItemRequest = new ObjectListRequest
            {
                ResultsId = Filter.ResultsId,
                ObjectType = LineItemType,
                StartIndex = 1,
                PageSize = Filter.RowCount,
                Fields = new List<int>
                {
                    1211,
                    3203,
                    3257,
                    3202,
                    3231,
                    3298,
                    3201,
                    3230,
                    3252,
                    3253,
                    3255,
                    3265,
                    3266,
                    3256,
                    3269,
                    3251,
                    3274,

                    //Linked Object Field
                    _settings.MainSettings.TimeSheetSettings.BillingEntryBillableObjectItemType
                },
                PropertyFields = new List<ObjectField> { ObjectField.EmailAddress }
            };

            var lineItemsResult = _requestManager.ObjectListRequest(lineItemRequest);

            if (lineItemsResult != null && !NorleNiaBase.CollectionIsNullOrEmpty(lineItemsResult.Objects))
            {
                LineItemModel lineItem;
                var invalidTypeLines = false;
                foreach (var item in lineItemsResult.Objects)
                {
                    // invalidTypeLines is reset per row and is true when the row is kept.
                    invalidTypeLines = false;
                    lineItem = GetLineItem(item, null);

                    // A line with an invoice id is skipped, so only lines not yet on an invoice
                    // are returned.
                    if (lineItem != null && lineItem.InvoiceId == Guid.Empty)
                    {
                        // The date range applies only when both bounds are given and the line has
                        // a date; otherwise every uninvoiced line passes this step.
                        if (lineItem.Date != DateTime.MinValue && DateRange_Start != null && DateRange_End != null)
                        {
                            // Ticks include the time of day: with a range of 1 to 31 March at
                            // midnight, a line dated 31 March 00:00 is kept but one at 31 March
                            // 14:00 is not.
                            if (lineItem.Date.Ticks >= DateRange_Start.Value.Ticks &&
                                    lineItem.Date.Ticks <= DateRange_End.Value.Ticks)
                            {
                                invalidTypeLines = true;
                            }
                        }
                        else
                        {
                            invalidTypeLines = true;
                        }

                        var timerCondition = lineItem.HasActiveTimer();

                        // A line with a running timer is dropped even when it passed the date
                        // check.
                        if (invalidTypeLines && timerCondition)
                        {
                            invalidTypeLines = false;
                        }
                    }
                    if (invalidTypeLines)
                    {
                        // Class is read here because GetLineItem does not set it; -1 when field 2
                        // is missing.
                        lineItem.Class = NorleNiaBase.ParseInteger(item.GetDataValue(2), -1);
                        lineItems.Add(lineItem);

                    }
                }
            }

            // Runs whether or not rows came back, passing back the result set FilterItemList
            // created.
            _requestManager.ClearResultSet(Filter.ResultsId);

            return lineItems;
        }

        private LineItemModel GetLineItem(BasicObject lineItemData, List<GridColumn> additionalFields)
        {
            // A null object yields a null line, which callers skip.
            if (lineItemData == null)
                return null;

            // The linked object is read from the field id named by EntryBillableLookup in
            // settings.
            var linkedFieldType = _settings.MainSettings.EntryBillableLookup;

            // Price, Quantity and the two flags at 3203 and 3257 are parsed from display values,
            // the other fields from data values; decimal.Zero and false are given as fallbacks.
            var lineItem = new LineItemModel
            {
                ID = lineItemData.ObjectId.ToString(),
                LinkedObjectId = NorleNiaBase.ParseGuid(lineItemData.GetDataValue(linkedFieldType)),
                LinkedObjectName = lineItemData.GetDisplayValue(linkedFieldType),
                Description = lineItemData.GetDisplayValue(1211),
                IsTaxable = NorleNiaBase.ParseBoolean(lineItemData.GetDisplayValue(3203), false),
                IsFlatRate = NorleNiaBase.ParseBoolean(lineItemData.GetDisplayValue(3257), false),
                Price = NorleNiaBase.ParseDecimal(lineItemData.GetDisplayValue(3202), decimal.Zero),
                Quantity = NorleNiaBase.ParseDecimal(lineItemData.GetDisplayValue(3201), decimal.Zero),
                InvoiceId = NorleNiaBase.ParseGuid(lineItemData.GetDataValue(3230)),
                User = NorleNiaBase.ParseGuid(lineItemData.GetDataValue(3253)),
                Username = lineItemData.GetDisplayValue(3253),
                Date = NorleNiaBase.ParseDate(lineItemData.GetDataValue(3252)),
                IsNonBillable = NorleNiaBase.ParseBoolean(lineItemData.GetDataValue(3255), false),
                StartTime = NorleNiaBase.ParseDate(lineItemData.GetDataValue(3265)),
                EndTime = NorleNiaBase.ParseDate(lineItemData.GetDataValue(3266)),
                HideFromInvoice = NorleNiaBase.ParseBoolean(lineItemData.GetDataValue(3256), false),
                ActualQuantity = NorleNiaBase.ParseDecimal(lineItemData.GetDataValue(3269), decimal.Zero),
                Total = NorleNiaBase.ParseDecimal(lineItemData.GetDataValue(3251), decimal.Zero),
                ActualTotal = NorleNiaBase.ParseDecimal(lineItemData.GetDataValue(3274), decimal.Zero),
            };

            var productField = lineItemData.GetField(3231);
            // When field 3231 is absent the product id and name keep their defaults.
            if (productField != null)
            {
                lineItem.ProductId = NorleNiaBase.ParseGuid(productField.DataValue);
                lineItem.ProductName = productField.DisplayValue;
            }

            // With no extra columns, AdditionalFields is left unset rather than set to an empty
            // list.
            if (NorleNiaBase.CollectionIsNullOrEmpty(additionalFields))
                return lineItem;

            lineItem.AdditionalFields = new List<BasicField>();

            foreach (var field in additionalFields)
            {
                var temp = new BasicField();
                // A positive ItemType is used first; the string FieldId is used only when ItemType
                // is zero or less.
                if (field.ItemType > 0)
                {
                    temp = new BasicField
                    {
                        DataValue = lineItemData.GetDataValue(field.ItemType),
                        DisplayValue = lineItemData.GetDisplayValue(field.ItemType),
                        FieldId = field.ItemType.ToString()
                    };
                }
                else if (!string.IsNullOrEmpty(field.FieldId))
                {
                    temp = new BasicField
                    {
                        DataValue = lineItemData.GetDataValue(field.FieldId),
                        DisplayValue = lineItemData.GetDisplayValue(field.FieldId),
                        FieldId = field.FieldId.ToString()
                    };
                }

                // Both a format and a data type are needed to reformat the display value through
                // the line's GetFieldValue.
                if (field.Format != null && field.DataType != null)
                {
                    temp.DisplayValue = lineItem.GetFieldValue(temp.DisplayValue, field.DataType, field.Format);
                }
                // A column with neither id still adds an empty BasicField, so AdditionalFields
                // keeps the same count and order as the columns.
                lineItem.AdditionalFields.Add(temp);
            }

            return lineItem;
        }

        #endregion Generic

        public List<ProductModel> GetProducts(int productType = -1, int expenseType = -1, int category = -1)
        {
            int count = 0;
            // The total count returned in count is not used here; products are returned sorted by
            // Name.
            var products = _requestManager.GetBillingProducts(out count, productType, expenseType, category);
            return products.OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// A null object gives null; ProductType is -1 when field 2 is missing or not a number.
        /// </summary>
        private ProductModel GetProduct(BasicObject productData)
        {
            if (productData != null)
            {
                return new ProductModel
                {
                    ProductType = NorleNiaBase.ParseInteger(productData.GetDataValue(2), -1),
                    Description = productData.GetDisplayValue(1211),
                    IsTaxable = NorleNiaBase.ParseBoolean(productData.GetDisplayValue(3103), false),
                    Name = productData.Name,
                    ObjectId = productData.ObjectId,
                    Price = NorleNiaBase.ParseDecimal(productData.GetDisplayValue(3102), decimal.Zero)
                };
            }
            return null;
        }

        //Start BILLING PROCESSOR IMPLEMENTATION

        public Guid SavePaymentCredit(PaymentCredit pcObject, ref string errorMsg, bool unlockUnallocation = false, bool fromPaymentProcessor = false)
        {
            // errorMsg is an out argument here, so the request manager's message replaces whatever
            // the caller passed in.
            return _requestManager.SavePaymentCredit(pcObject, unlockUnallocation, fromPaymentProcessor, out errorMsg);
        }
    }

}
