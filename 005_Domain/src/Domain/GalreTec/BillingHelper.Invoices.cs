/*
 * Assembles invoice models for viewing, printing and billing previews, plus paged lists of invoice
 * and unbilled line items. GetInvoiceModel starts from the model the request manager returns,
 * overlays header, bill-to and user-chosen fields read for the invoice, and merges in matter time
 * entries. RetrievePrebillPreview does similar work for a stored preview, filling company details
 * from server settings and adding typed blank additional fields. Both build the same line-item
 * field map and order line items through sortLineItems, which layers three configurable sorts
 * under InvoicePos and Class. Column lists for each request come from GetAdditionalFields over the
 * invoice grid settings.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities.InvoiceModels;


namespace Domain.GalreTec
{
    public partial class BillingHelper : IBillingHelper
    {
        /// <summary>
        /// Builds detailed invoice model for viewing or printing
        /// </summary>
        /// <param name="invoiceViewModel"></param>
        /// <param name="forPrint"></param>
        /// <param name="getDocument"></param>
        /// <returns></returns>
        public InvoiceModel GetInvoiceModel(InvoiceViewModel invoiceViewModel, bool forPrint = false, bool getDocument = false)
        {
            // Start of timing. The value is passed by ref to WritePerformance after each stage,
            // and ShowTotalPerformance runs just before the model is returned.
            var timer = DateTime.Now;

            // Splits the grid settings into plain invoice columns and additional-field columns.
            // Both come back as lists, because they are converted to arrays for the details call
            // and appended to later on.
            GetAdditionalFields(_settings.InvoiceGridSettings, out var invoiceColumns, out var additionalFieldColumns);

            // The request manager gives the base model, including any line items already on the
            // invoice. The rest of the method overlays fields onto this model rather than creating
            // a new one.
            var invoiceModel = _requestManager.GetModelDetails(invoiceViewModel.ParentId, invoiceColumns.ToArray(), additionalFieldColumns.ToArray(), null, _settings.MainSettings.InvoiceSettings.GroupPayments, forPrint, getDocument);


            // put inv grid settings on the model
            if (_settings.InvoiceGridSettings != null)
            {
                invoiceModel.InvoiceGridSettings.Columns = _settings.InvoiceGridSettings.Columns;
            }

            
            // Stays empty unless the matter branch below fills it. That lets the line-item merge
            // at the end run the same way on every path.
            var timesheetLineItems = new List<LineItemModel>();
            var invoiceSettings = _settings.MainSettings.InvoiceSettings;
            // Field number of the lookup that links the invoice to its billable object. A default
            // of 0 is still requested and read as a field.
            var invoiceBillableLookup = _requestManager.GetServerSettingInt("InvoiceBillableLookup", 0);


            // A saved invoice (ParentId set) has its fields read back. Failing that, a matter id
            // in ParentParentId pulls that matter's uninvoiced entries for the given date range.
            // If neither is set, the base model is used with no extra fields.
            if (invoiceViewModel.ParentId != Guid.Empty)
            {
                // Additional-field columns are appended to the plain column list only after the
                // details call has already used both lists separately.
                if(additionalFieldColumns.Count > 0)
                {
                    invoiceColumns.AddRange(additionalFieldColumns);
                }

                var contactNameFieldId = invoiceSettings.GetContactFieldId(invoiceSettings.BillToContactField_Name);
                var contactPhoneFieldId = invoiceSettings.GetContactFieldId(invoiceSettings.BillToContactField_Phone);
                var contactEmailFieldId = invoiceSettings.GetContactFieldId(invoiceSettings.BillToContactField_Email);

                var companyNameFieldId = invoiceSettings.GetCompanyFieldId(invoiceSettings.BillToCompanyField_Name);

                var companyAdressField1Id = invoiceSettings.GetCompanyAddressFieldId(CompanyField.Address1);
                var companyAdressField2Id = invoiceSettings.GetCompanyAddressFieldId(CompanyField.Address2);
                var companyAdressCityId = invoiceSettings.GetCompanyAddressFieldId(CompanyField.Address_City);
                var companyAdressStateId = invoiceSettings.GetCompanyAddressFieldId(CompanyField.Address_State);
                var companyAdressPostalId = invoiceSettings.GetCompanyAddressFieldId(CompanyField.Address_PostalCode);

                // TaxItem is requested both as a field and as a field id
                var taxItemFieldId = ((int)InvoiceDetailsField.TaxItem).ToString();

                // request back minimal info to populated the new model with
                var req = new ObjectListRequest
                {
                    ObjectIds = new List<Guid> { invoiceViewModel.ParentId },
                    ObjectType = invoiceViewModel.ParentType,
                    Fields = new List<int> { 
                        (int)InvoiceDetailsField.Number, 
                        (int)CaseFields.CaseDate,
                        invoiceBillableLookup,
                        invoiceSettings.BillToCompanyField,
                        invoiceSettings.BillToContactField,
                        (int)InvoiceDetailsField.StartDate,
                        (int)InvoiceDetailsField.EndDate,
                        (int)InvoiceDetailsField.EmailMessage,
                        (int)InvoiceDetailsField.FlatRateTotal,
                        (int)InvoiceDetailsField.FixedPriceTotal,
                        (int)InvoiceDetailsField.FixedTotalUseSummary,
                        (int)InvoiceDetailsField.FixedTotalSummary,
                        (int)InvoiceDetailsField.FlatRate,
                        (int)InvoiceDetailsField.TaxItem},
                    FieldIds = new List<string> {
                        contactNameFieldId,
                        contactPhoneFieldId,
                        contactEmailFieldId,
                        companyNameFieldId,
                        companyAdressField1Id,
                        companyAdressField2Id,
                        companyAdressCityId,
                        companyAdressStateId,
                        companyAdressPostalId,
                        taxItemFieldId,            
                    },
                };
                // Terms and due date are configurable field numbers, and a value of 0 or less
                // means not configured. The same checks guard the reads further down, so a field
                // is only read when it was requested.
                if (invoiceSettings.TermsField > 0)
                {
                    req.Fields.Add(invoiceSettings.TermsField);
                }
                if (invoiceSettings.DueDateField > 0)
                {
                    req.Fields.Add(invoiceSettings.DueDateField);
                }
                if (!string.IsNullOrEmpty(invoiceSettings.CaseAlternateDisplayFieldId))
                {
                    req.FieldIds.Add(invoiceSettings.CaseAlternateDisplayFieldId);
                }

                // Stays an empty list when nothing is configured, so the loop that copies user
                // fields into the model simply does nothing.
                var additionalFields = new List<int>();
                if (!string.IsNullOrEmpty(invoiceSettings.AdditionalFields))
                {
                    // AdditionalFields is a comma-separated list of field numbers such as "12,15".
                    // Each entry must parse as an integer, or Convert.ToInt32 throws
                    // FormatException. Surrounding spaces are accepted.
                    additionalFields = invoiceSettings.AdditionalFields.Split(',').Select(n => Convert.ToInt32(n)).ToList();
                    req.Fields.AddRange(additionalFields);      // this is for user fields 
                }

                // Stays null when not configured. The later copy checks it with
                // CollectionIsNullOrEmpty before looping.
                string[] additionalFieldsIds = null;
                if (!string.IsNullOrEmpty(invoiceSettings.AdditionalFieldIds))
                {
                    // Field ids are separated by semicolons and go into FieldIds unchanged, unlike
                    // the numeric user fields above.
                    additionalFieldsIds = invoiceSettings.AdditionalFieldIds.Split(';');
                    req.FieldIds.AddRange(additionalFieldsIds);
                }

                // A single request returns every header, bill-to, optional and user field for the
                // one invoice id.
                var result = _requestManager.ObjectListRequest(req);
                WritePerformance("Getting Invoice Fields", ref timer);
                // If nothing comes back, the model keeps only what GetModelDetails gave it. Only
                // one id was requested, so only the first object is read.
                if (result != null && !result.Objects.CollectionIsNullOrEmpty())
                {
                    var invoice = result.Objects[0];
                    invoiceModel.InvoiceNumber = invoice.GetDataValue((int)InvoiceDetailsField.Number).ParseString();

                    invoiceModel.InvoiceName = invoice.Name.ParseString();
                    // Dates are formatted with the "d" standard format, which is the short date
                    // pattern of the current culture. The due date below is formatted the same
                    // way.
                    invoiceModel.IssueDate = invoice.GetDataValue((int)CaseFields.CaseDate).ParseDate().ToString("d");
                    // Case must be set before the bill-to settings are looked up, because that
                    // lookup is keyed on it.
                    invoiceModel.Case = invoice.GetDataValue(invoiceBillableLookup).ParseGuid();
                    invoiceModel.Casename = invoice.GetDisplayValue(invoiceBillableLookup);
                    invoiceModel.EmailMessage = invoice.GetDisplayValue((int)InvoiceDetailsField.EmailMessage).ParseString();

                    invoiceModel.CustomerName = invoice.GetDisplayValue(contactNameFieldId);
                    invoiceModel.CompanyName = invoice.GetDisplayValue(companyNameFieldId);

                    invoiceModel.CustomerAddress1 = invoice.GetDisplayValue(companyAdressField1Id);
                    invoiceModel.CustomerAddress2 = invoice.GetDisplayValue(companyAdressField2Id);
                    invoiceModel.City = invoice.GetDisplayValue(companyAdressCityId);
                    invoiceModel.State = invoice.GetDisplayValue(companyAdressStateId);
                    invoiceModel.Zipcode = invoice.GetDisplayValue(companyAdressPostalId);

                    invoiceModel.Phone = invoice.GetDisplayValue(contactPhoneFieldId);
                    invoiceModel.CustomerEmail = invoice.GetDisplayValue(contactEmailFieldId);

                    invoiceModel.StartDate = invoice.GetDataValue((int)InvoiceDetailsField.StartDate).ParseDate();
                    invoiceModel.EndDate = invoice.GetDataValue((int)InvoiceDetailsField.EndDate).ParseDate();
                    invoiceModel.TaxItem = invoice.GetDataValue((int)InvoiceDetailsField.TaxItem).ParseGuid();

                    invoiceModel.Company = invoice.GetDataValue(invoiceSettings.BillToCompanyField).ParseGuid();
                    invoiceModel.BillToContact = invoice.GetDataValue(invoiceSettings.BillToContactField).ParseGuid();
                    // These flat-rate values are read from display values, not data values. A
                    // missing fixed price total parses to 0.
                    invoiceModel.isFlatRate = invoice.GetDisplayValue((int)InvoiceDetailsField.FlatRate).ParseBoolean();
                    invoiceModel.PostFlatRateFeeTotal = invoice.GetDisplayValue((int)InvoiceDetailsField.FixedPriceTotal).ParseDecimal(0);
                    invoiceModel.UseFlatRateSummary = invoice.GetDisplayValue((int)InvoiceDetailsField.FixedTotalUseSummary).ParseBoolean();
                    invoiceModel.PostFlatRateSummary = invoice.GetDisplayValue((int)InvoiceDetailsField.FixedTotalSummary);

                    // fill bill to...
                    invoiceModel.BillToInfo = GetBillToFieldsSettings(invoiceModel.Case, true);

                    // if it's empty lets default to the case level specific name and address
                    if (invoiceModel.BillToInfo.NamesAreEmpty || invoiceModel.BillToInfo.defaultedToMatterClientName)
                    {
                        // When bill-to names are blank, or were filled with the matter's client
                        // name, the contact and company names read from the invoice take their
                        // place.
                        invoiceModel.BillToInfo.BillToContactName = invoiceModel.CustomerName;
                        invoiceModel.BillToInfo.BillToCompanyName = invoiceModel.CompanyName;
                    }

                    // The address is taken as a unit. If bill-to has no address, all five parts
                    // are copied from the company address fields read above.
                    if (invoiceModel.BillToInfo.AddressIsEmpty)
                    {
                        invoiceModel.BillToInfo.Address1 = invoiceModel.CustomerAddress1;
                        invoiceModel.BillToInfo.Address2 = invoiceModel.CustomerAddress2;
                        invoiceModel.BillToInfo.City = invoiceModel.City;
                        invoiceModel.BillToInfo.State = invoiceModel.State;
                        invoiceModel.BillToInfo.Zip = invoiceModel.Zipcode;
                    }


                    // Read only when configured, matching the request built above.
                    if (invoiceSettings.TermsField > 0)
                    {
                        invoiceModel.Terms = invoice.GetDataValue(invoiceSettings.TermsField).ParseString();
                    }
                    if (invoiceSettings.DueDateField > 0)
                    {
                        invoiceModel.DueDate = invoice.GetDataValue(invoiceSettings.DueDateField).ParseDate().ToString("d");
                    }
                    // Here the alternate display is read directly by its field id.
                    // RetrievePrebillPreview instead parses this setting into an object type and
                    // field number.
                    if (!string.IsNullOrEmpty(invoiceSettings.CaseAlternateDisplayFieldId))
                    {
                        invoiceModel.CaseAlternateDisplay = invoice.GetDataValue(invoiceSettings.CaseAlternateDisplayFieldId);
                    }

                    // Numeric user fields are added first and field-id fields after, each in
                    // configured order. The model's list therefore follows the settings.
                    invoiceModel.AdditionalFields = new List<BasicField>();
                    foreach (var userFieldId in additionalFields)
                    {
                        invoiceModel.AdditionalFields.Add(invoice.GetField(userFieldId));
                    }
                    if (!additionalFieldsIds.CollectionIsNullOrEmpty())
                    {
                        foreach (var additionalFieldsId in additionalFieldsIds)
                        {
                            invoiceModel.AdditionalFields.Add(invoice.GetField(additionalFieldsId));
                        }
                    }

                    WritePerformance("Filling Invoice Model", ref timer);
                }
            }
            else if (invoiceViewModel.ParentParentId != Guid.Empty)
            {
                // In this branch the invoice is not saved yet, so line items come from entries
                // linked to the matter that have not been invoiced, limited to the requested date
                // range.
                var customerMatterId = invoiceViewModel.ParentParentId;
                timesheetLineItems = GetUnInvoicedLineItemsLinkedToObject(invoiceViewModel.LineItemType, customerMatterId,
                    invoiceViewModel.LineItemDateRange_Start, invoiceViewModel.LineItemDateRange_End);
            }

            // Print options are copied from settings on every path, including when no invoice
            // fields were read.
            invoiceModel.CaseLabel = invoiceSettings.CaseLabel;
            invoiceModel.PrintPreviousBalance = invoiceSettings.PrintPreviousBalance;
            invoiceModel.PrintTrustTransactions = invoiceSettings.PrintTrustTransactions;
            invoiceModel.PrintRetainerTransactions = invoiceSettings.PrintRetainerTransactions;
            invoiceModel.PrintCoverPage = invoiceSettings.PrintCoverPage;

            // Maps each line-item role to the field number that holds it, for example Price to the
            // amount field and Date to the entry date. This version also maps DocumentId and
            // SendWithBill, which the preview's map leaves out.
            invoiceModel.LineItemConfig = new LineItemConfig
            {
                Class = (int)CaseFields.Category,
                Description = (int)TimerFields.Notes,
                IsTaxable = (int)TimerFields.IsTaxable,
                IsFlatRate = (int)TimerFields.IsFlatRate,
                Price = (int)TimerFields.Amount,
                ProductId = (int)TimerFields.BillableItem,
                LocationId = (int)TimerFields.Lcoation,
                Quantity = (int)TimerFields.Quantity,
                ActualQuantity = (int)TimerFields.ActualQuantity,
                CreditQuantity = (int)TimerFields.CreditQuantity,
                Date = (int)TimerFields.EntryDate,
                User = (int)TimerFields.TimeUser,
                Total = (int)TimerFields.ItemTotal,
                IsNonBillable = (int)TimerFields.IsNonBillable,
                HideFromInvoice = (int)TimerFields.HideFromInvoice,
                LinkedObjectId = _settings.MainSettings.TimeSheetSettings.BillingEntryBillableObjectItemType,
                CategoryId = (int)CaseFields.CaseCategory,
                DocumentId = (int)TimerFields.AttachDoc,
                SendWithBill = (int)TimerFields.SendWithBill,
            };



            // either add the line items linked to matter or add line items to invoice
            if (!invoiceModel.LineItems.CollectionIsNullOrEmpty())
            {
                // The model's own line items are added after any matter entries and the whole list
                // is sorted together. On the saved-invoice path timesheetLineItems is empty, so
                // only the invoice's items are sorted.
                timesheetLineItems.AddRange(invoiceModel.LineItems);
                invoiceModel.SetLineItems(sortLineItems(timesheetLineItems), false);
            }

            // Covers a model that came back with no line items. The matter entries, possibly an
            // empty list, are sorted and set instead.
            if (invoiceModel.LineItems.CollectionIsNullOrEmpty())
            {
                invoiceModel.SetLineItems(sortLineItems(timesheetLineItems), false);
            }


            ShowTotalPerformance();

            return invoiceModel;
        }
        /// <summary>
        /// Orders line items using three server-configured additional-field keys, applied third,
        /// then second, then first. LINQ OrderBy is a stable sort, so each later pass wins and
        /// earlier passes only break ties. The final InvoicePos and Class passes outrank all three
        /// configured keys.
        /// </summary>
        public List<LineItemModel> sortLineItems(List<LineItemModel> lineItems)
        {
            // Each of the three blocks reuses this variable. An empty setting skips that sort
            // level.
            string linksortstring;

            //sort by 3rd
            linksortstring = _requestManager.GetServerSetting("BillEntrySortThird");
            // A non-empty setting is parsed as the field number to sort on, and the matching
            // Descend flag (false by default) picks the direction.
            if (linksortstring != "")
            {
                int sortby = linksortstring.ParseInteger();
                var descsetting = _requestManager.GetServerSettingBool("ThirdDescend", false);
                if (descsetting)
                {
                    lineItems = orderByDescendingLineItems(lineItems, sortby);
                }
                else
                {
                    lineItems = orderByLineItems(lineItems, sortby);
                }
            }

            //sort by 2nd
            linksortstring = _requestManager.GetServerSetting("BillEntrySortSecond");
            if (linksortstring != "")
            {
                int sortby = linksortstring.ParseInteger();
                var descsetting = _requestManager.GetServerSettingBool("SecondDescend", false);
                if (descsetting)
                {
                    lineItems = orderByDescendingLineItems(lineItems, sortby);
                }
                else
                {
                    lineItems = orderByLineItems(lineItems, sortby);
                }
            }

            //lastly sort by 1st
            linksortstring = _requestManager.GetServerSetting("BillEntrySortFirst");
            if (linksortstring != "")
            {
                int sortby = linksortstring.ParseInteger();
                var descsetting = _requestManager.GetServerSettingBool("FirstDescend", false);
                if (descsetting)
                {
                    lineItems = orderByDescendingLineItems(lineItems, sortby);
                }
                else
                {
                    lineItems = orderByLineItems(lineItems, sortby);
                }
            }


            // InvoicePos outranks every configured key. Class, sorted next, then outranks
            // InvoicePos.
            lineItems = lineItems.OrderBy(x => x.InvoicePos).ToList();

            // Final key. For example A(Class 1, Pos 2), B(Class 1, Pos 1) and C(Class 0, Pos 5)
            // end up as C, B, A: Class first, then InvoicePos within a class.
            lineItems = lineItems.OrderBy(x => x.Class).ToList();

            return lineItems;
        }
        /// <summary>
        /// Ascending, stable sort on the value of one additional field. Items with equal values
        /// keep their previous relative order, which sortLineItems relies on.
        /// </summary>
        public List<LineItemModel> orderByLineItems (List<LineItemModel> lineItems, int sortby)
        {
            lineItems = lineItems.OrderBy(x => x.GetAdditionalField(sortby)).ToList();
            return lineItems;
        }
        /// <summary>
        /// Descending counterpart of orderByLineItems. It is also stable for equal keys.
        /// </summary>
        public List<LineItemModel> orderByDescendingLineItems (List<LineItemModel> lineItems, int sortby)
        {
            lineItems = lineItems.OrderByDescending(x => x.GetAdditionalField(sortby)).ToList();
            return lineItems;
        }









        /// <summary>
        /// Returns a list of just the line items from the invoice with pagination request
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <param name="start">position in overall list</param>
        /// <param name="take">how many rows to get</param>
        /// <param name="totalRows"></param>
        /// <returns></returns>
        public List<LineItemModel> GetInvoiceLineItems(Guid invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterUser, Guid? filterMatter, int start, int take, out int totalRows)
        {
            // Set first so that the early return for an unsaved invoice reports zero rows.
            totalRows = 0;

            // An empty id returns an empty list without calling the request manager.
            if (invoiceId == Guid.Empty)
            {
                // hasn't been saved yet, so there are no line items
                return new List<LineItemModel>();
            }

            GetAdditionalFields(_settings.InvoiceGridSettings, out var invoiceColumns, out var additionalFieldColumns);

            // start and take page the result on the server side. Date filters, user and matter
            // filters are passed through unchanged.
            var details = _requestManager.GetInvoiceLineItems(invoiceId, startDate, endDate, filterUser, filterMatter, invoiceColumns.ToArray(), additionalFieldColumns.ToArray(), start, take);

            // The total is the count across all pages, not the size of this page, so callers can
            // build paging from it.
            totalRows = details.TotalLineItemCount;

            // force the line items to be sorted by date
            return details.LineItems.OrderBy(x => x.Date).ToList();
        }

        /// <summary>
        /// Returns a list of just the line items from the invoice with pagination request
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <param name="start">position in overall list</param>
        /// <param name="take">how many rows to get</param>
        /// <param name="totalRows"></param>
        /// <returns></returns>
        public List<LineItemModel> GetUnbilledLineItems(Guid? invoiceId, DateTime? startDate, DateTime? endDate, Guid? filterUser, Guid? filterMatter, int start, int take, out int totalRows)
        {

            // The same column split as for invoice line items, so unbilled rows carry the same
            // grid columns.
            GetAdditionalFields(_settings.InvoiceGridSettings, out var timesheetColumns, out var additionalFieldColumns);

            totalRows = 0;

            // invoiceId may be null here and is passed through as given. Paging and filters work
            // as in GetInvoiceLineItems.
            var details = _requestManager.GetUnbilledLineItems(invoiceId, startDate, endDate, filterUser, filterMatter, timesheetColumns.ToArray(), additionalFieldColumns.ToArray(), start, take);

            totalRows = details.TotalLineItemCount;

            // Only the page that was returned is sorted by date. Order across pages depends on the
            // request manager.
            return details.LineItems.OrderBy(x => x.Date).ToList();
        }



        /// <summary>
        /// Passes straight through to the request manager, with no column setup or field overlay.
        /// </summary>
        public InvoiceModel GetBasicInvoiceModel(Guid invoiceId)
        {
            return _requestManager.GetBasicInvoiceModel(invoiceId);
        }



        #region SmartBill
        /// <summary>
        /// The request manager generates the preview from the results id, the grid column lists and
        /// the billing settings, and returns the Guid it gives back.
        /// </summary>
        public Guid GeneratePrebillPreview(Guid resultsId, BillingSettings settings)
        {
            // The column split matches the one used for a real invoice, so the preview's line
            // items carry the same columns.
            GetAdditionalFields(_settings.InvoiceGridSettings, out var invoiceColumns, out var additionalFieldColumns);

            return _requestManager.GeneratePrebillPreview(resultsId, invoiceColumns, additionalFieldColumns, settings);
        }

        /// <summary>
        /// Builds detailed invoice model for viewing or printing
        /// </summary>
        /// <param name="resultsId"></param>
        /// <returns></returns>
        public InvoiceModel RetrievePrebillPreview(Guid resultsId)
        {
            // Loads the stored preview model. Everything below overlays settings onto it or fills
            // gaps.
            var invoiceModel = _requestManager.RetrievePrebillPreview(resultsId);

            // Company header details and the zero-payment option come from server settings. This
            // replaces whatever InvoiceGridSettings the stored model held, so Columns must be
            // reapplied afterward.
            invoiceModel.InvoiceGridSettings = new InvoiceGridSettings
            {
                ShowZeroPayments = _requestManager.GetServerSettingBool("Invoice_ShowZeroPayments", false),
                FooterMessage = _requestManager.GetServerSetting("Invoice_FooterMessage"),
                LogoImagePath = _requestManager.GetServerSetting("Invoice_LogoImagePath"),
                CompanyName = _requestManager.GetServerSetting("Invoice_CompanyName"),
                CompanyStreetAddress = _requestManager.GetServerSetting("Invoice_CompanyStreetAddress"),
                CompanySuite = _requestManager.GetServerSetting("Invoice_CompanySuite"),
                CompanyCityStateZip = _requestManager.GetServerSetting("Invoice_CompanyCityStateZip"),
                CompanyPhone = _requestManager.GetServerSetting("Invoice_CompanyPhone"),
                CompanyEmail = _requestManager.GetServerSetting("Invoice_CompanyEmail"),
                CompanyWebsite = _requestManager.GetServerSetting("Invoice_CompanyWebsite"),
                CompanyTaxId = _requestManager.GetServerSetting("Invoice_CompanyTaxId"),
                CompanyFax = _requestManager.GetServerSetting("Invoice_CompanyFax"),
            };
            if (_settings.InvoiceGridSettings != null)
            {
                // put inv grid settings on the model
                invoiceModel.InvoiceGridSettings.Columns = _settings.InvoiceGridSettings.Columns;
            }

            // The trust replenishment inputs show when the server setting is on. Otherwise they
            // show when some trust account needs them, as checked below.
            invoiceModel.isTrustReplenishmentChecked = _requestManager.GetServerSettingBool("SpecifyTrustReplinishment", false);

            //if not checked, we need to check if any group has a Required amount, if so we also need to display the inputs...
            if (!invoiceModel.isTrustReplenishmentChecked)
            {
                // A trust account counts only when it has a required amount above 0 and does not
                // use the default. For example, a required amount of 250 with UseDefault false
                // turns the inputs on.
                if (invoiceModel.TrustAccounts.Any(x => (x.TrustReplenishmentRequired > 0) && (!x.UseDefault)))
                {
                    invoiceModel.isTrustReplenishmentChecked = true;
                }
            }

            var timesheetLineItems = new List<LineItemModel>();
            var invoiceSettings = _settings.MainSettings.InvoiceSettings;
            var invoiceBillableLookup = _requestManager.GetServerSettingInt("InvoiceBillableLookup", 0);

            var contactNameFieldId = invoiceSettings.GetContactFieldId(invoiceSettings.BillToContactField_Name);
            var contactPhoneFieldId = invoiceSettings.GetContactFieldId(invoiceSettings.BillToContactField_Phone);
            var contactEmailFieldId = invoiceSettings.GetContactFieldId(invoiceSettings.BillToContactField_Email);

            var companyNameFieldId = invoiceSettings.GetCompanyFieldId(invoiceSettings.BillToCompanyField_Name);

            var companyAdressField1Id = invoiceSettings.GetCompanyAddressFieldId(CompanyField.Address1);
            var companyAdressField2Id = invoiceSettings.GetCompanyAddressFieldId(CompanyField.Address2);
            var companyAdressCityId = invoiceSettings.GetCompanyAddressFieldId(CompanyField.Address_City);
            var companyAdressStateId = invoiceSettings.GetCompanyAddressFieldId(CompanyField.Address_State);
            var companyAdressPostalId = invoiceSettings.GetCompanyAddressFieldId(CompanyField.Address_PostalCode);

            var fieldsRequest = new List<int> { 
                        (int)InvoiceDetailsField.Number, 
                        (int)CaseFields.CaseDate,
                        invoiceBillableLookup,
                        invoiceSettings.BillToCompanyField,
                        invoiceSettings.BillToContactField,
                        (int)InvoiceDetailsField.StartDate,
                        (int)InvoiceDetailsField.EndDate,
                        (int)InvoiceDetailsField.EmailMessage,
                        (int)InvoiceDetailsField.FlatRateTotal,
                        (int)InvoiceDetailsField.FixedPriceTotal,
                        (int)InvoiceDetailsField.FixedTotalUseSummary,
                        (int)InvoiceDetailsField.FixedTotalSummary,
                        (int)InvoiceDetailsField.FlatRate,
                };



            // Only the first comma-separated entry of the setting is used, in "type:field" form.
            // For example "3:120,5:7" gives object type 3 and field 120. The value is fetched for
            // the model's Case. An entry without a colon would make caseAltSplit[1] throw.
            if (!string.IsNullOrEmpty(invoiceSettings.CaseAlternateDisplayFieldId))
            {
                var caseAltSplit = invoiceSettings.CaseAlternateDisplayFieldId.Split(',')[0].Split(':');
                var primaryObjectType = caseAltSplit[0].ParseInteger();
                var fieldIdForAlt = caseAltSplit[1].ParseInteger();
                invoiceModel.CaseAlternateDisplay = _requestManager.GetFieldValue(invoiceModel.Case, primaryObjectType, fieldIdForAlt).ParseString();
            }

            // Field numbers are parsed the same way as in GetInvoiceModel. Here they are used only
            // to ask for field metadata, not values.
            var additionalFields = new List<int>();
            if (!string.IsNullOrEmpty(invoiceSettings.AdditionalFields))
            {
                // Each comma-separated entry must be an integer, or Convert.ToInt32 throws
                // FormatException.
                additionalFields = invoiceSettings.AdditionalFields.Split(',').Select(n => Convert.ToInt32(n)).ToList();
            }

            // Null when not configured. The metadata request below adds these entries only when
            // the array has items.
            string[] additionalFieldsIds = null;
            if (!string.IsNullOrEmpty(invoiceSettings.AdditionalFieldIds))
            {
                // Entries are separated by semicolons, and each is later split on a colon into
                // object type and field number.
                additionalFieldsIds = invoiceSettings.AdditionalFieldIds.Split(';');
            }

            // The number is fixed here instead of read from invoice fields as in GetInvoiceModel.
            // The statement row added below uses this same value.
            invoiceModel.InvoiceNumber = "000000";

            // Bill-to lookup keyed on the Case already present on the stored preview model,
            // followed by the same name and address fallbacks as GetInvoiceModel.
            invoiceModel.BillToInfo = GetBillToFieldsSettings(invoiceModel.Case, true);

            // if it's empty lets default to the case level specific name and address
            if (invoiceModel.BillToInfo.NamesAreEmpty || invoiceModel.BillToInfo.defaultedToMatterClientName)
            {
                // The fallback names come from the preview model itself, since no invoice fields
                // are read in this method.
                invoiceModel.BillToInfo.BillToContactName = invoiceModel.CustomerName;
                invoiceModel.BillToInfo.BillToCompanyName = invoiceModel.CompanyName;
            }

            // All five address parts are copied only when bill-to has no address at all.
            if (invoiceModel.BillToInfo.AddressIsEmpty)
            {
                invoiceModel.BillToInfo.Address1 = invoiceModel.CustomerAddress1;
                invoiceModel.BillToInfo.Address2 = invoiceModel.CustomerAddress2;
                invoiceModel.BillToInfo.City = invoiceModel.City;
                invoiceModel.BillToInfo.State = invoiceModel.State;
                invoiceModel.BillToInfo.Zip = invoiceModel.Zipcode;
            }

            // Additional fields here carry metadata and a blank, type-appropriate value, not real
            // data.
            invoiceModel.AdditionalFields = new List<BasicField>();
            // Numeric user fields are paired with the Case request type as key and the field
            // number as value. For example field 12 becomes (Case type, "12").
            var requestFieldInformation = new CBKeyValuePairCollection(additionalFields.Select(n => new CBKeyValuePair(((int)FieldsRequest.Case).ToString(), n.ToString())));
            if (!additionalFieldsIds.CollectionIsNullOrEmpty())
            {
                // Each configured field id adds a (type, field) pair after the numeric ones, so
                // the metadata request covers both lists.
                requestFieldInformation.AddRange(
            additionalFieldsIds.Select(id =>
                {
                    // Each id must contain a colon. For example "5:7" becomes key "5" and value
                    // "7". An id without one makes caseAltSplit[1] throw.
                    var caseAltSplit = id.Split(':');
                    var primaryObjectType = caseAltSplit[0].ParseInteger();
                    var fieldIdForAlt = caseAltSplit[1].ParseInteger();
                    return new CBKeyValuePair(primaryObjectType.ToString(), fieldIdForAlt.ToString());
                })
                    );
                    
            }
            // A single call returns the data type and lookup details for every requested field. A
            // null or empty result leaves AdditionalFields empty.
            var cBFieldDatas = _requestManager.GetFieldInformationByType(requestFieldInformation);
            if (!cBFieldDatas.CollectionIsNullOrEmpty())
            {
                foreach (var cbFieldData in cBFieldDatas)
                {
                    var field = new BasicField()
                    {
                        ItemType = cbFieldData.ItemType,
                        FieldId = cbFieldData.FieldID,
                        LookupType = cbFieldData.LookupType
                    };

                    // Field types not handled below, such as text, keep an empty string.
                    var dataValue = "";

                    switch (cbFieldData.DataType)
                    {
                        case "DateTime":
                            dataValue = "1/1/1234";  // magic string recognized to show EMPTY
                            break;
                        // Numeric types get "0". Decimal and Int32 share the same blank value.
                        case "Decimal":
                        case "Int32":
                            dataValue = 0.ToString();
                            break;
                        // bool.ToString() gives "False", so Boolean fields show as unchecked.
                        case "Boolean":
                            dataValue = false.ToString();
                            break;
                    }

                    // Data and display values are set to the same blank, so the field renders the
                    // same whichever value a view reads.
                    field.DataValue = dataValue;
                    field.DisplayValue = dataValue;

                    invoiceModel.AdditionalFields.Add(field);
                }
            }

            // Print options are copied from settings just as in GetInvoiceModel.
            invoiceModel.CaseLabel = invoiceSettings.CaseLabel;
            invoiceModel.PrintPreviousBalance = invoiceSettings.PrintPreviousBalance;
            invoiceModel.PrintTrustTransactions = invoiceSettings.PrintTrustTransactions;
            invoiceModel.PrintRetainerTransactions = invoiceSettings.PrintRetainerTransactions;
            invoiceModel.PrintCoverPage = invoiceSettings.PrintCoverPage;

            // The same role-to-field map as in GetInvoiceModel, without the DocumentId and
            // SendWithBill entries.
            invoiceModel.LineItemConfig = new LineItemConfig
            {
                Class = (int)CaseFields.Category,
                Description = (int)TimerFields.Notes,
                IsTaxable = (int)TimerFields.IsTaxable,
                IsFlatRate = (int)TimerFields.IsFlatRate,
                Price = (int)TimerFields.Amount,
                ProductId = (int)TimerFields.BillableItem,
                LocationId = (int)TimerFields.Lcoation,
                Quantity = (int)TimerFields.Quantity,
                ActualQuantity = (int)TimerFields.ActualQuantity,
                CreditQuantity = (int)TimerFields.CreditQuantity,
                Date = (int)TimerFields.EntryDate,
                User = (int)TimerFields.TimeUser,
                Total = (int)TimerFields.ItemTotal,
                IsNonBillable = (int)TimerFields.IsNonBillable,
                HideFromInvoice = (int)TimerFields.HideFromInvoice,
                LinkedObjectId = _settings.MainSettings.TimeSheetSettings.BillingEntryBillableObjectItemType,
                CategoryId = (int)CaseFields.CaseCategory
            };

            // either add the line items linked to matter or add line items to invoice
            if (!invoiceModel.LineItems.CollectionIsNullOrEmpty())
            {
                // timesheetLineItems starts empty in this method, so this only sorts the preview's
                // own line items with sortLineItems.
                timesheetLineItems.AddRange(invoiceModel.LineItems);
                invoiceModel.SetLineItems(sortLineItems(timesheetLineItems), false);
            }

            // A preview with no line items is given an explicit empty list rather than keeping a
            // null or empty collection as it was.
            if (invoiceModel.LineItems.CollectionIsNullOrEmpty())
            {
                invoiceModel.SetLineItems(new List<LineItemModel>(), false);
            }

            // Runs before the statement-of-account block, which reads InvoiceTotal and
            // IssueDateAsDate from the model.
            PrepareModelForViewing(ref invoiceModel);

            // A row for this invoice is added only to an existing, non-empty statement history,
            // and only when the model is not itself a statement. The row shows no payments and a
            // balance equal to the total.
            if (!invoiceModel.IsStatement && invoiceModel.StatementOfAccount != null && !invoiceModel.StatementOfAccount.invoices.CollectionIsNullOrEmpty())
            {
                // adds the latest invoice to the table
                invoiceModel.StatementOfAccount.invoices.Add(
                    new Invoice
                    {
                        IssueDate = invoiceModel.IssueDateAsDate,
                        InvoiceNumber = invoiceModel.InvoiceNumber,
                        TotalAmount = invoiceModel.InvoiceTotal,
                        PaymentsAmount = 0.00M,
                        Balance = invoiceModel.InvoiceTotal
                    });

                // The comparer returns -1 when i1 is later, so invoices end up newest first. For
                // example dates of the 3rd, 1st and 5th sort to 5th, 3rd, 1st.
                invoiceModel.StatementOfAccount.invoices.Sort(delegate (Invoice i1, Invoice i2)
                {
                    if (i1.IssueDate > i2.IssueDate)
                        return -1;
                    if (i1.IssueDate == i2.IssueDate)
                        return 0;
                    return 1;
                });


                // The running balance grows by this invoice's total. For example 500.00 plus an
                // InvoiceTotal of 120.00 gives 620.00.
                invoiceModel.StatementOfAccount.balanceTotal += invoiceModel.InvoiceTotal;
            }

            // Empty summary collections are replaced with null, so consumers see null rather than
            // an empty list when there is nothing to summarize.
            if (invoiceModel.PhaseTableSummaryLineItems.CollectionIsNullOrEmpty())
            {
                invoiceModel.PhaseTableSummaryLineItems = null;
            }
            if (invoiceModel.ExpenseSummaryLineItems.CollectionIsNullOrEmpty())
            {
                invoiceModel.ExpenseSummaryLineItems = null;
            }

            // The completed preview model is returned with its line items, additional fields and
            // statement rows in place.
            return invoiceModel;


        }
        #endregion
    }
}
