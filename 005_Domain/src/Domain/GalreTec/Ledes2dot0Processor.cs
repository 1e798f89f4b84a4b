/*
 * Builds a LEDES 2.0 XML e-bill from either one invoice or a batch of invoices, checks it for
 * required fields, and serializes it to a string. GenerateEBill resets the per-run state and
 * builds the firm element. For each invoice it then builds client, invoice, matter, fee, expense,
 * timekeeper and tax elements through helpers that all read the inherited InvoiceData property, so
 * InvoiceData must point at the right invoice before each helper runs. The Verify methods walk the
 * finished tree and add Required errors to the EBillResult. A running counter stamps each
 * element's file_item_nbr in the order elements are built.
 */
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Serialization;

namespace Domain.GalreTec
{
    /// <summary>
    /// A class to create an electronic bill based on Ledes2.0.
    /// </summary>
    public class Ledes2dot0Processor : EbillProcessor
    {
        /// <summary>
        /// Source of system, server and grid settings, tax items and field values for every
        /// builder. The same instance is also passed to the base class.
        /// </summary>
        private ICBRequestManager _requestManager;
        /// <summary>
        /// Running sequence number for file_item_nbr. GenerateEBill resets it to 0, and each
        /// builder increments it before stamping an element. The firm therefore always gets 1, and
        /// later elements count up in build order, not in document order.
        /// </summary>
        private int _file_item_nbr;
        // the invoice each client and invoice element of a batch was made from, so that their errors name it
        private readonly Dictionary<object, InvoiceModel> _invoiceModels = new Dictionary<object, InvoiceModel>();

        /// <summary>
        /// The ledes version id.
        /// </summary>
        protected string LedesVersionId { get; set; }

        /// <summary>
        /// Add lawfirm zipcode.
        /// </summary>
        protected bool IsAddZip { get; set; }

        /// <summary>
        /// Ledes default properties.
        /// </summary>
        protected override IEnumerable<EBillSettingsValueView> AllKeys => KeysAndDefaults;

        /// <summary>
        /// Backing list for AllKeys, filled in the constructor. The getter is protected and the
        /// list is mutable, so a derived processor can append or adjust settings after this
        /// constructor has run.
        /// </summary>
        protected List<EBillSettingsValueView> KeysAndDefaults { get; } = new List<EBillSettingsValueView>();

        /// <summary>
        /// Initializes new instance of the Ledes2dot0Processor class.
        /// </summary>
        /// <param name="requestManager">The request manager.</param>
        public Ledes2dot0Processor(ICBRequestManager requestManager, bool isAddZip = false) : base(requestManager)
        {
            _requestManager = requestManager;
            LedesVersionId = "Ledges2.0";
            IsAddZip = isAddZip;
            // Registers the settings the builders read through GetInvoiceValueBySettingKey. Each
            // key here must match a literal used below; for example, CLIENT_ID is read both for
            // cl_id and as the grouping key for batch invoices. The INVOICE_DATE entry carries a
            // delegate that reads InvoiceData.IssueDate when invoked, so it reflects whichever
            // invoice is current at that moment rather than at construction.
            KeysAndDefaults.AddRange(new[]
                                     {
                                         new EBillSettingsValueView { Key = "CLIENT_ID", FriendlyName = "Client Id", ObjectType = EBOT.InvoiceLevel, ToolTip = "The law firm, client or third party assigned client code." },
                                         new EBillSettingsValueView { Key = "CLIENT_NAME", FriendlyName = "Client Name", ObjectType = EBOT.InvoiceLevel, ToolTip = "The name of the client as required by the client in the electronic submission.  Used as the key by the receiving system." },
                                         new EBillSettingsValueView { Key = "CLIENT_FAX", FriendlyName = "Client Fax", ToolTip = "The fax number of parent." },
                                         new EBillSettingsValueView { Key = "CLIENT_TAX_ID", FriendlyName = "Client Tax Id", ObjectType = EBOT.ClientLevel, ToolTip = "Client taxpayer-id." },
                                         new EBillSettingsValueView { Key = "CLIENT_CONTACT_FNAME", FriendlyName = "Client contact first name", ObjectType = EBOT.ClientLevel, ToolTip = "Client contact first name." },
                                         new EBillSettingsValueView { Key = "CLIENT_CONTACT_LNAME", FriendlyName = "Client contact last name", ObjectType = EBOT.ClientLevel, ToolTip = "Client contact last name." },
                                         new EBillSettingsValueView { Key = "CLIENT_EMAIL", FriendlyName = "Client email", ObjectType = EBOT.ClientLevel, ToolTip = "The email address of the client." },
                                         new EBillSettingsValueView { Key = "CLIENT_CONTACT_PHONE", FriendlyName = "Client contact phone", ObjectType = EBOT.ClientLevel, ToolTip = "The phone number of the client contact." },
                                         new EBillSettingsValueView { Key = "FIRM_ASSIGNED_CLIENT_ID", FriendlyName = "Firm assigned client id", ObjectType = EBOT.ClientLevel, ToolTip = "An optional field to carry a client's assigned firm id. This allows the firm to 'not' collide their own number." },
                                         new EBillSettingsValueView { Key = "EFT_AGREEMENT_NUMBER", FriendlyName = "EFT Agreement Number", ObjectType = EBOT.ClientLevel, ToolTip = "Id of a previously executed Electronic Funds Transfer agreement." },
                                         new EBillSettingsValueView { Key = "CLIENT_MATTER_VARIABLE_1", FriendlyName = "Client matter variable 1", ObjectType = EBOT.ClientLevel, ToolTip = "Used to pass a client specific value in the core matter segment. This value would be expected to be a data attribute of the 'matter'. First of two variables provided." },
                                         new EBillSettingsValueView { Key = "CLIENT_MATTER_VARIABLE_2", FriendlyName = "Client matter variable 2", ObjectType = EBOT.ClientLevel, ToolTip = "Used to pass a client specific value in the core matter segment. This value would be expected to be a data attribute of the 'matter'. Second of two variables provided." },
                                         new EBillSettingsValueView { Key = "INVOICE_NUMBER", FriendlyName = "Invoice Number", ObjectType = EBOT.ClientLevel, IsRequired = true, ToolTip = "The billing firm assigned invoice number or code." },
                                         new EBillSettingsValueView((a, b, c, d) => InvoiceData.IssueDate) { Key = "INVOICE_DATE", FriendlyName = "Invoice Date", IsRequired = true, DataType = "DateTime", ToolTip = "The invoice date." },
                                         new EBillSettingsValueView { Key = "INVOICE_DUE_DATE", FriendlyName = "Invoice Due Date", ObjectType = EBOT.ClientLevel, DataType = "DateTime", ToolTip = "The law firm assigned date the invoice is due." },
                                         new EBillSettingsValueView { Key = "INVOICE_CURRENCY", FriendlyName = "Invoice Currency", ObjectType = EBOT.ClientLevel, ToolTip = "The currency for this invoice." },
                                         new EBillSettingsValueView { Key = "INVOICE_START_DATE", FriendlyName = "Billing Start Date", ObjectType = EBOT.ClientLevel, IsRequired = true, DataType = "DateTime", ToolTip = "The starting date for the billing period." },
                                         new EBillSettingsValueView { Key = "INVOICE_END_DATE", FriendlyName = "Billing End Date", ObjectType = EBOT.ClientLevel, IsRequired = true, DataType = "DateTime", ToolTip = "The ending date for the billing period." },
                                         new EBillSettingsValueView { Key = "INVOICE_DESCRIPTION", FriendlyName = "Invoice Description", ObjectType = EBOT.ClientLevel, ToolTip = "A descriptive summary of work performed." },
                                         new EBillSettingsValueView { Key = "MATTER", FriendlyName = "Matter", ObjectType = EBOT.ClientLevel, ToolTip = "Matter." },
                                         new EBillSettingsValueView { Key = "MATTER_NAME", FriendlyName = "Matter name", ObjectType = EBOT.ClientLevel, ToolTip = "The descriptive name of the matter." },
                                         new EBillSettingsValueView { Key = "MATTER_DESCRIPTION", FriendlyName = "Matter Description", ObjectType = EBOT.ClientLevel, ToolTip = "Description of work performed this period." },
                                         new EBillSettingsValueView { Key = "MATTER_ATTORNEY", FriendlyName = "Matter Attorney", ObjectType = EBOT.ClientLevel, ToolTip = "The individual in the firm who has primary responsibility for managing the matter." },
                                         new EBillSettingsValueView { Key = "MATTER_ATTORNEY_PHONE", FriendlyName = "Matter Attorney Work phone", ObjectType = EBOT.ClientLevel, ToolTip = "The phone number of the firm managing contact." },
                                         new EBillSettingsValueView { Key = "MATTER_ATTORNEY_EMAIL", FriendlyName = "Matter Attorney primary email", ObjectType = EBOT.ClientLevel, ToolTip = "The email address of the firm managing contact." },
                                         new EBillSettingsValueView { Key = "MATTER_BILLING_TYPE", FriendlyName = "Matter billing type", ObjectType = EBOT.ClientLevel, ToolTip = "Code indicating how the matter is billed." },
                                         new EBillSettingsValueView { Key = "INVOICE_FINAL_BILL", FriendlyName = "Matter final bill", ObjectType = EBOT.ClientLevel, ToolTip = "Field used to specify whether this is the final bill for the matter." },
                                         new EBillSettingsValueView { Key = "MATTER_NUMBER", FriendlyName = "Matter number", ObjectType = EBOT.ClientLevel, ToolTip = "The law firm assigned matter id or case reference number. Multiple lf_matter_id's can be billed in the same invoice." },
                                         new EBillSettingsValueView { Key = "CLIENT_MATTER_ID", FriendlyName = "Client Matter ID", ObjectType = EBOT.ClientLevel, ToolTip = "The client assigned matter code." },
                                         new EBillSettingsValueView { Key = "BILLING_CLIENT_NAME", FriendlyName = "Client Name", ObjectType = EBOT.InvoiceLevel, ToolTip = "The name of the client as required by the client in the electronic submission.  Used as the key by the receiving system." },
                                     });
        }

        /// <summary>
        /// Determines the default format for a data type group.
        /// </summary>
        /// <param name="dataType">The data type group.</param>
        /// <returns>The default format.</returns>
        protected override string GetDefaultFormat(string dataType)
        {
            // A null or empty data type has no default format.
            if (string.IsNullOrEmpty(dataType))
            {
                return string.Empty;
            }
            // Matching ignores case: DataType "DateTime" lowercases to "datetime".
            switch (dataType.ToLower())
            {
                case "datetime":
                    // Compact date form with no separators, eight digits with the year first. The
                    // builders, however, write their own dates with dashes.
                    return "yyyyMMdd";
                case "decimal":
                    // At least two and at most four decimals: 12.5 gives "12.50", and 1.23456
                    // gives "1.2346".
                    return "0.00##";
                // Any other data type, such as a plain string, gets no format.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Creates an EBillResult for generating a ledes xml document.
        /// </summary>
        /// <returns>The EBillResult.</returns>
        protected override EBillResult GenerateEBill()
        {
            // A fresh result per call; the errors and file data of earlier runs are not carried
            // over.
            EBillResult result = new EBillResult();
            // Both pieces of per-run state are reset. A processor reused for another run therefore
            // numbers from 1 again, and it cannot map errors to invoices of an earlier batch.
            _file_item_nbr = 0;
            _invoiceModels.Clear();
            ledesxmlebilling203 ledes = new ledesxmlebilling203();
            // The firm is built first so that it takes number 1. Its lf_vendor_id and state are
            // also read by the client, fee and expense builders that follow.
            ledes.firm = GetFirmInformation();
            List<client> clientList = new List<client>();
            List<tax> taxList = new List<tax>();
            // The single-invoice path wins whenever InvoiceData has line items, even if
            // MultiInvoiceData is also set. Here the client is built before the invoice, so
            // numbers run firm 1, client 2, invoice 3, matter 4, then the matter's children. Tax
            // entries come last and get the highest numbers.
            if (InvoiceData != null && !NorleNiaBase.CollectionIsNullOrEmpty(InvoiceData.LineItems)) // single invoice
            {
                // create client data
                var client = GetClientInformation(ledes.firm);
                // create invoice data
                var invoice = GetInvoiceInformation(ledes.firm);
                // add invoice data to client element
                client.invoice = new invoice[] { invoice };
                // assign client data to list of client elements
                clientList.Add(client);
                // create tax data
                taxList = GetTaxInformation(ledes.firm);
            }
            else if (MultiInvoiceData != null)
            {
                // create basic structure for storing client and invoice data.
                // key of the dictionary is the client id and the value is the list of invoices associated with the client.
                Dictionary<string, List<invoice>> clientInvoiceDictionary = new Dictionary<string, List<invoice>>();

                // loop through each invoice and create client and invoice data.
                // each client can have multiple invoices. The dictionary object structure 
                // helps to keep track of all the invoices associated with a client.
                foreach (var invoiceModel in MultiInvoiceData)
                {
                    // Batch invoices without line items are skipped entirely. They produce no
                    // client, invoice or tax element, and no error.
                    if (!NorleNiaBase.CollectionIsNullOrEmpty(invoiceModel.LineItems))
                    {
                        // The builders take no invoice argument and read InvoiceData, so it is
                        // switched to the batch invoice first. After the loop it stays on the last
                        // batch invoice that had line items.
                        InvoiceData = invoiceModel;
                        // In a batch, the invoice is built before its client. A new client's file
                        // number therefore follows the numbers of its first invoice and that
                        // invoice's matter tree.
                        var invoice = GetInvoiceInformation(ledes.firm);
                        // Remembers the source invoice so that verification errors for this
                        // element name the right invoice.
                        _invoiceModels[invoice] = invoiceModel;
                        // The grouping key. Invoices whose CLIENT_ID values are equal end up as
                        // several invoice elements under one client element.
                        var client_id = GetInvoiceValueBySettingKey("CLIENT_ID");
                        // When nothing matches, FirstOrDefault over a dictionary returns a default
                        // pair whose Key is null. The null check below relies on that to detect a
                        // new client.
                        var invoicesByClient = clientInvoiceDictionary.FirstOrDefault(x => x.Key == client_id);
                        if (invoicesByClient.Key != null) // existing client -> add invoice to existing client invoice list
                        {
                            invoicesByClient.Value.Add(invoice);
                        }
                        else // new client -> create new client and add the invoice to the list
                        {
                            // The client element is built from the first invoice of that client.
                            // Later invoices for the same CLIENT_ID do not change its address,
                            // contact or name.
                            var client = GetClientInformation(ledes.firm);
                            // Client errors are reported against the invoice that built the
                            // client.
                            _invoiceModels[client] = invoiceModel;
                            clientInvoiceDictionary.Add(client_id, new List<invoice> { invoice });
                            // assign client data to list of client elements
                            clientList.Add(client);
                        }
                        // Tax entries are merged by tx_id across the batch: an entry whose tx_id
                        // is already present is dropped, and the first one is kept.
                        // GetTaxInformation has already advanced the counter for dropped entries,
                        // so the numbers of kept tax entries can have gaps.
                        taxList.AddRange(GetTaxInformation(ledes.firm).Where(t => !taxList.Any(x => x.tx_id == t.tx_id)).ToList());
                    }
                }

                // Add the list of invoices to each associated client.
                foreach (var client in clientList)
                {
                    // Attaches each client's grouped invoices. cl_id was read from the same
                    // CLIENT_ID value that served as the dictionary key, so each client finds its
                    // own list.
                    var invoicesByClient = clientInvoiceDictionary.FirstOrDefault(x => x.Key == client.cl_id);
                    if (invoicesByClient.Key != null)
                    {
                        client.invoice = invoicesByClient.Value.ToArray();
                    }
                }
            }
            // assign client data to firm xml element
            ledes.firm.client = clientList.ToArray();
            // The tax array is left unset when there are no taxes, so XmlSerializer writes no tax
            // element at all.
            if (taxList.Any())
            {
                ledes.tax = taxList.ToArray();
            }

            // VerifyData data before writing the data to the xml document
            VerifyData(result, ledes);
            // check for errors in the xml data
            if (result.Errors.Any())
            {
                //Find the errors types and update the costruct.
                IEnumerable<short> distinctErrorTypes = result.Errors.Select(e => e.ErrorTypeId).Distinct();

                // Keeps only the known validation types whose TypeId appears among the collected
                // errors, so each type is listed once however many errors share it.
                result.DistinctErrors = EBillValidationType.ValidationTypes.Where(ve => distinctErrorTypes.Contains(ve.TypeId)).ToList();
                result.IsValid = false;
            }

            // With SkipValidation, the file is produced even after errors were recorded, and
            // IsValid is forced to true. Errors and DistinctErrors still stay on the result for
            // the caller.
            if (SkipValidation || result.IsValid)
            {
                result.IsValid = true;
                using (StringWriter stringWriter = new StringWriter())
                {
                    // Creating xml data using XmlSerializer
                    string ledes20 = "http://www.ledes.org/ledes20.xsd";
                    // The empty prefix makes the LEDES namespace the default namespace, so
                    // elements are written without a prefix.
                    XmlSerializerNamespaces xns = new XmlSerializerNamespaces(new[] { new System.Xml.XmlQualifiedName("", ledes20) });
                    // The namespace is passed as the serializer's default, so the root and every
                    // child element are placed in it.
                    XmlSerializer serializer = new XmlSerializer(typeof(ledesxmlebilling203), ledes20);
                    serializer.Serialize(stringWriter, ledes, xns);
                    // StringWriter declares UTF-16. Only the text of the declaration is changed to
                    // utf-8; the string content is unchanged. Whoever turns FileData into bytes
                    // must encode it as UTF-8 for the declaration to hold.
                    result.FileData = stringWriter.ToString().Replace("encoding=\"utf-16\"", "encoding=\"utf-8\"");
                }
            }
            // If validation failed and was not skipped, the result carries errors and no FileData.
            return result;
        }

        /// <summary>
        /// Provides the firm information.
        /// </summary>
        /// <returns>The firm information.</returns>
        private firm GetFirmInformation()
        {
            // The firm always takes the first number after the reset in GenerateEBill.
            _file_item_nbr += 1;
            // Phone and fax come from the invoice grid settings. Names, addresses and the billing
            // contact come from the EBilling settings group.
            var invoiceGridSettings = _requestManager.GetInvoiceGridSettings();
            var matterSettings = _requestManager.GetSystemSettingsForNonDefinedGroupLedes("EBilling");
            // A missing setting key falls back to an empty string instead of throwing, so an
            // absent setting shows up later as a Required error in VerifyFirmInformation. The
            // remit address repeats the firm address field for field, and both use United States
            // as the country.
            firm firm = new firm
            {
                lf_vendor_id = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmId")?.Value.ToString() ?? string.Empty,
                lf_id = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmIdentity")?.Value.ToString() ?? string.Empty,
                lf_name = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmName")?.Value.ToString() ?? string.Empty,
                lf_address = new address_info
                {
                    address_1 = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmAddress1")?.Value.ToString() ?? string.Empty,
                    address_2 = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmAddress2")?.Value.ToString() ?? string.Empty,
                    city = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmCity")?.Value.ToString() ?? string.Empty,
                    state_province = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmStateOrRegion")?.Value.ToString() ?? string.Empty,
                    zip_postal_code = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmPostCode")?.Value.ToString() ?? string.Empty,
                    phone = invoiceGridSettings.CompanyPhone,
                    fax = invoiceGridSettings.CompanyFax,
                    country = "United States"
                },
                lf_remit_address = new address_info()
                {
                    address_1 = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmAddress1")?.Value.ToString() ?? string.Empty,
                    address_2 = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmAddress2")?.Value.ToString() ?? string.Empty,
                    city = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmCity")?.Value.ToString() ?? string.Empty,
                    state_province = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmStateOrRegion")?.Value.ToString() ?? string.Empty,
                    zip_postal_code = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmPostCode")?.Value.ToString() ?? string.Empty,
                    phone = invoiceGridSettings.CompanyPhone,
                    fax = invoiceGridSettings.CompanyFax,
                    country = "United States"
                },
                lf_billing_contact = new contact_info
                {
                    contact_lname = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_ContactLastname")?.Value.ToString() ?? string.Empty,
                    contact_fname = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_ContactFirstname")?.Value.ToString() ?? string.Empty,
                    contact_id = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_ContactId")?.Value.ToString() ?? string.Empty,
                    contact_email = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_ContactEmail")?.Value.ToString() ?? string.Empty,
                    contact_fax = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_ContactFax")?.Value.ToString() ?? string.Empty,
                    contact_phone = matterSettings.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_ContactPhone")?.Value.ToString() ?? string.Empty
                }
            };
            // Fixed value, so the source_app check in VerifyFirmInformation always passes for
            // firms built here.
            firm.source_app = "Torlaro";
            // app_version comes from a server setting; if that setting is empty, verification
            // reports it.
            firm.app_version = _requestManager.GetServerSetting("EnterpriseServerId");
            // The absolute URI of the current request with its path and query removed, leaving
            // scheme, host and port. Outside an HTTP request, HttpContext.Current is null, the
            // whole chain short-circuits and firm_URL is null.
            firm.firm_URL = HttpContext.Current?.Request.Url.AbsoluteUri.Replace(HttpContext.Current.Request.Url.PathAndQuery, string.Empty);
            firm.file_item_nbr = _file_item_nbr;

            // firmModified refers to the same object as firm, so the change below alters firm
            // itself.
            firm firmModified = firm;
            if (IsAddZip)
            {
                // With IsAddZip, the zip is appended: vendor id ABC and zip 12345 become
                // ABC-12345, while an empty zip leaves the id as it is. Clients without
                // FIRM_ASSIGNED_CLIENT_ID copy lf_vendor_id, so the suffixed value reaches them
                // too.
                firmModified.lf_vendor_id = string.IsNullOrEmpty(firm.lf_address.zip_postal_code)
                    ? firm.lf_vendor_id
                    : firm.lf_vendor_id + "-" + firm.lf_address.zip_postal_code;
            }
            return firmModified;
        }

        /// <summary>
        /// Provides the tax information.
        /// </summary>
        /// <param name="firm">The firm information.</param>
        /// <returns>The tax information.</returns>
        private List<tax> GetTaxInformation(firm firm)
        {
            // The tax id number comes from a server setting, not from the EBilling settings group
            // used for the firm's lf_vendor_id.
            var firmId = _requestManager.GetServerSetting("EBilling_LawFirmId");
            List<tax> taxs = new List<tax>();
            // && binds tighter than ||, so this reads: no tax item, or (no taxable line and no
            // flat-rate tax). An invoice with a tax item goes on if any line is taxable or
            // flat-rate tax is on. Returning early consumes no file numbers.
            if ((InvoiceData.TaxItem == Guid.Empty) || InvoiceData.LineItems.All(s => !s.IsTaxable) && (!InvoiceData.IsFlatRateTaxable))
            {
                return taxs;
            }
            var taxItem = _requestManager.GetTaxItem(InvoiceData.TaxItem);
            // Type 1 produces a single tax entry. Any other type is treated as a group, and each
            // group member becomes its own tax entry with its own number.
            if (taxItem.Type == 1)
            {
                _file_item_nbr += 1;
                // Rates are stored as percents: 8.25 / 100 gives 0.0825, which is passed through
                // ToFixed(4). tx_id and tax_type both carry the tax item's name, which is the key
                // GenerateEBill merges on.
                tax tax = new tax
                {
                    tx_id = taxItem.Name,
                    tax_id_number = firmId,
                    tax_type = taxItem.Name,
                    tax_rate_percent = (taxItem.Rate / 100).ToFixed(4),
                    tax_rate_percentSpecified = true,
                    taxing_jurisdiction = taxItem.TaxJurisdiction,
                    file_item_nbr = _file_item_nbr
                };
                taxs.Add(tax);
            }
            else
            {
                // Each group member is numbered in the order GetTaxGroupMembers returns them. An
                // empty group yields no entries.
                var taxItems = _requestManager.GetTaxGroupMembers(InvoiceData.TaxItem);
                foreach (var item in taxItems)
                {
                    _file_item_nbr += 1;
                    tax tax = new tax
                    {
                        tx_id = item.Name,
                        tax_id_number = firmId,
                        tax_type = item.Name,
                        tax_rate_percent = (item.Rate / 100).ToFixed(4),
                        tax_rate_percentSpecified = true,
                        taxing_jurisdiction = item.TaxJurisdiction,
                        file_item_nbr = _file_item_nbr
                    };
                    taxs.Add(tax);
                }
            }
            // May be empty even past the early return, when a group has no members.
            return taxs;
        }

        /// <summary>
        /// Provides the client information.
        /// </summary>
        /// <param name="firm">The firm information.</param>
        /// <returns>The client information.</returns>
        private client GetClientInformation(firm firm)
        {
            // In a single-invoice run the client is numbered 2, right after the firm. In a batch
            // it follows its first invoice's numbers.
            _file_item_nbr += 1;
            // Address and phone come from the invoice's bill-to data, with the country fixed. Ids,
            // name, fax and contact fields come from settings.
            client client = new client 
            { 
                cl_id = GetInvoiceValueBySettingKey("CLIENT_ID"),
                cl_lf_id = GetInvoiceValueBySettingKey("FIRM_ASSIGNED_CLIENT_ID"),
                cl_name = GetInvoiceValueBySettingKey("BILLING_CLIENT_NAME"),
                cl_address = new address_info
                {
                    address_1 = InvoiceData.BillToInfo.Address1,
                    address_2 = InvoiceData.BillToInfo.Address2,
                    address_3 = InvoiceData.BillToInfo.Address3,
                    city = InvoiceData.BillToInfo.City,
                    state_province = InvoiceData.BillToInfo.State,
                    zip_postal_code = InvoiceData.BillToInfo.Zip,
                    phone = InvoiceData.BillToInfo.BillToPhoneNumber,
                    fax = GetInvoiceValueBySettingKey("CLIENT_FAX"),
                    country = "United States"
                },
                client_contact = new contact_info
                {
                    contact_email = GetInvoiceValueBySettingKey("CLIENT_EMAIL"),
                    contact_lname = GetInvoiceValueBySettingKey("CLIENT_CONTACT_LNAME"),
                    contact_fname = GetInvoiceValueBySettingKey("CLIENT_CONTACT_FNAME"),
                    contact_id = GetInvoiceValueBySettingKey("CLIENT_TAX_ID"),
                    contact_phone = GetInvoiceValueBySettingKey("CLIENT_CONTACT_PHONE"),
                },
                cl_tax_id = GetInvoiceValueBySettingKey("CLIENT_TAX_ID"),
                file_item_nbr = _file_item_nbr
            };

            // BILLING_CLIENT_NAME is preferred. CLIENT_NAME only fills in when it is empty, and an
            // empty result is reported by VerifyClientInformation.
            if (string.IsNullOrEmpty(client.cl_name))
            {
                client.cl_name = GetInvoiceValueBySettingKey("CLIENT_NAME");
            }

            // Without a firm-assigned client id, the firm's vendor id (after any zip suffix) is
            // used. cl_lf_id is therefore empty only when both are empty.
            if (string.IsNullOrEmpty(client.cl_lf_id))
            {
                client.cl_lf_id = firm.lf_vendor_id;
            }
            // faxSpecified tells XmlSerializer to write the fax. It stays false for an empty fax,
            // so no fax element is written then.
            if (!string.IsNullOrEmpty(client.cl_address.fax))
            {
                client.cl_address.faxSpecified = true;
            }
            return client;
        }

        /// <summary>
        /// Provides the invoice information.
        /// </summary>
        /// <param name="firm">The firm information.</param>
        /// <returns>The invoice information.</returns>
        private invoice GetInvoiceInformation(firm firm)
        {
            // The invoice number comes before those of its matter and the matter's children.
            _file_item_nbr += 1;
            // at and dd are raw setting strings. Empty values stay empty so
            // VerifyInvoiceInformation can report a missing invoice date. A non-empty value must
            // be readable by Convert.ToDateTime, and is rewritten as year-month-day with dashes.
            var at = GetInvoiceValueBySettingKey("INVOICE_DATE");
            var dd = GetInvoiceValueBySettingKey("INVOICE_DUE_DATE");

            invoice invoice = new invoice
            {
                inv_id = GetInvoiceValueBySettingKey("INVOICE_NUMBER"),
                inv_date = string.IsNullOrEmpty(at)? at : Convert.ToDateTime(at).ToString("yyyy-MM-dd"),
                inv_due_date = string.IsNullOrEmpty(dd)? dd : Convert.ToDateTime(dd).ToString("yyyy-MM-dd"),
                inv_due_dateSpecified = true,
                inv_currency = GetInvoiceValueBySettingKey("INVOICE_CURRENCY"),
                inv_desc = GetInvoiceValueBySettingKey("INVOICE_DESCRIPTION"),
                file_item_nbr = _file_item_nbr
            };
            // The billing period comes from the line items, not from the INVOICE_START_DATE and
            // INVOICE_END_DATE settings. With items dated the 3rd, 10th and 7th of one month, the
            // start is the 3rd.
            var startDateItem = InvoiceData.LineItems.OrderBy(x => x.Date).FirstOrDefault();
            invoice.inv_start_date = startDateItem == null ? string.Empty : startDateItem.Date.ToString("yyyy-MM-dd");

            // Same ordering reversed, so in that example the end is the 10th.
            var endDateItem = InvoiceData.LineItems.OrderByDescending(x => x.Date).FirstOrDefault();
            invoice.inv_end_date = endDateItem == null ? string.Empty : endDateItem.Date.ToString("yyyy-MM-dd");
            
            // Exactly one matter per invoice; VerifyInvoiceInformation checks only the first.
            invoice.matter = new matter[]
                             {
                                GetMatterInformation(firm)
                             };
            invoice.inv_total_tax = invoice.matter.ToList().Sum(x => x.matter_tax_on_fees) + invoice.matter.ToList().Sum(x => x.matter_tax_on_exp).ToFixed(4);
            // Net due is the sum of the matters' total due, which with one matter is simply that
            // matter's total due.
            invoice.inv_total_net_due = invoice.matter.ToList().Sum(x => x.matter_total_due).ToFixed(4);
            return invoice;
        }

        /// <summary>
        /// Provides the matter information.
        /// </summary>
        /// <param name="firm">The firm information.</param>
        /// <returns>The matter information.</returns>
        private matter GetMatterInformation(firm firm)
        {
            // The matter number comes right after its invoice's number, before the tax summary,
            // timekeepers, fees and expenses.
            _file_item_nbr += 1;
            // Both discount sides start at zero, and the full DiscountAmount goes into
            // matter_disc_cred_total. Both share percentages are 1.00, so multiplying by them in
            // GetTaxSummary leaves the amounts unchanged.
            matter matter = new matter
            {
                cl_matter_id = GetInvoiceValueBySettingKey("CLIENT_MATTER_ID"),
                lf_matter_id = GetInvoiceValueBySettingKey("MATTER_NUMBER"),
                matter_name = GetInvoiceValueBySettingKey("MATTER_NAME"),
                matter_desc = GetInvoiceValueBySettingKey("MATTER_DESCRIPTION"),
                matter_disc_credit_fees = 0.0000m,
                matter_disc_credit_exp = 0.0000m,
                matter_disc_cred_total = InvoiceData.DiscountAmount,
                matter_perc_shar_fees = 1.00m,
                matter_perc_shar_exp = 1.00m,
                file_item_nbr = _file_item_nbr
            };
            // A value that does not parse leaves the enum's default in place. Specified is set
            // true regardless, so the billing type element is always written.
            if (Enum.TryParse<matter_billing_type>(GetInvoiceValueBySettingKey("MATTER_BILLING_TYPE"), out matter_billing_type matter_bills))
            {
                matter.matter_billing_type = matter_bills;
            }
            matter.matter_billing_typeSpecified = true;
            // Only the exact string "True" counts as a final bill. Anything else, including an
            // empty value or lowercase "true", maps to N.
            if (Enum.TryParse<matter_final_bill>(GetInvoiceValueBySettingKey("INVOICE_FINAL_BILL") == "True" ? "Y" : "N", out matter_final_bill matter_bill1))
            {
                matter.matter_final_bill = matter_bill1;
            }
            else
            {
                matter.matter_final_bill = matter_final_bill.N;
            }
            // Both lists are built now, but their file numbers are assigned further down, after
            // the tax summary and timekeeper rows.
            var fees = GetFee(firm).ToArray();
            var expenses = GetExpenses(firm).ToArray();
            // The whole DiscountAmount goes to one side. It goes to expenses only when there are
            // expenses, no fees and a zero DiscountRate, and to fees in every other case, even
            // when there are no fees. This step must come before GetTaxSummary, which subtracts
            // these discount fields.
            if (expenses.Any() && !fees.Any() && (InvoiceData.DiscountRate == decimal.Zero))
            {
                matter.matter_disc_credit_exp = InvoiceData.DiscountAmount;
            }
            else
            {
                matter.matter_disc_credit_fees = InvoiceData.DiscountAmount;
            }
            // GetTaxSummary takes its number before the timekeepers. The numbering order is
            // therefore tax summary, timekeeper rows, then each fee followed by its tax items,
            // then each expense followed by its tax items.
            tax_summary taxSummary = GetTaxSummary(fees, expenses, matter);
            matter.tax_summary = new List<tax_summary> { taxSummary }.ToArray();
            matter.tksum = GetTkSum().ToArray();
            // Fees and their tax items are numbered in document order: for example, fee 10, its
            // tax item 11, next fee 12.
            foreach (var fee in fees)
            {
                _file_item_nbr += 1;
                fee.file_item_nbr = _file_item_nbr;
                if (fee.tax_item_fee != null && fee.tax_item_fee.Any())
                {
                    foreach (var tax_item_fee in fee.tax_item_fee)
                    {
                        _file_item_nbr += 1;
                        tax_item_fee.file_item_nbr = _file_item_nbr;
                    }
                }
            }

            // Expenses continue the same sequence after the last fee or fee tax item.
            foreach (var expense in expenses)
            {
                _file_item_nbr += 1;
                expense.file_item_nbr = _file_item_nbr;
                if (expense.tax_item_expense != null && expense.tax_item_expense.Any())
                {
                    foreach (var tax_item_expense in expense.tax_item_expense)
                    {
                        _file_item_nbr += 1;
                        tax_item_expense.file_item_nbr = _file_item_nbr;
                    }
                }
            }
            // Assigned after numbering, so the matter holds the numbered objects. The totals below
            // read them through matter.fee and matter.expense.
            matter.fee = fees;
            matter.expense = expenses;
            // Without a tax item there is no summary, and both tax fields keep the values the
            // matter was created with.
            if (taxSummary != null)
            {
                // A side with no items gets 0 tax, even if the summary computed an amount for it.
                matter.matter_tax_on_fees = matter.fee.Any()
                             ? taxSummary.total_tax_on_fees.ToFixed(4)
                             : 0.0000m;
                matter.matter_tax_on_exp = matter.expense.Any()
                             ? taxSummary.total_tax_on_expense.ToFixed(4)
                             :  0.0000m;
            }
            // Detail totals are the sums of item total_amount, set only for sides that have items.
            if (matter.fee.Any())
            {
                matter.matter_total_detail_fees = matter.fee.Sum(x => x.total_amount).ToFixed(4);
            }

            if (matter.expense.Any())
            {
                matter.matter_total_detail_exp = matter.expense.Sum(x => x.total_amount).ToFixed(4);
            }

            // Each side's net is detail plus tax minus discount. For example, fees of 1000.00 with
            // tax 50.00 and a fee discount of 100.00 give net fees of 950.00. Net fees is 0 when
            // there are no fees, while net expenses is always computed.
            matter.matter_net_fees = matter.fee.Any() ? (matter.matter_total_detail_fees + matter.matter_tax_on_fees - matter.matter_disc_credit_fees).ToFixed(4) : 0.0000m;
            matter.matter_net_exp = (matter.matter_total_detail_exp + matter.matter_tax_on_exp - matter.matter_disc_credit_exp).ToFixed(4);
            // Total due is the sum of the two nets; GetInvoiceInformation sums it into
            // inv_total_net_due.
            matter.matter_total_due = (matter.matter_net_exp + matter.matter_net_fees).ToFixed(4);
            return matter;
        }

        /// <summary>
        /// Builds one tax summary for the invoice's tax item, or returns null when there is none.
        /// Only fees and expenses that carry a tax item whose tx_id equals the name read here count
        /// toward the taxable totals. GetFee and GetExpenses attach that same value, so both sides
        /// must read it the same way for the totals to match.
        /// </summary>
        private tax_summary GetTaxSummary(fee[] fees, expense[] expenses, matter matter)
        {            
            if (InvoiceData.TaxItem != Guid.Empty)
            {
                // True when any line item is not taxable. Then tax is rate times taxable total;
                // otherwise the side's discount is taken off before the rate is applied.
                var isVatTax = InvoiceData.LineItems.Any(x => !x.IsTaxable);
                var taxName = _requestManager.GetFieldValue(InvoiceData.TaxItem, 78, 1026).ToString();
                // The field value is a percent, divided by 100 to get a fraction, so 10 gives
                // 0.10.
                var Rate = NorleNiaBase.ParseDecimal((_requestManager.GetFieldValue(InvoiceData.TaxItem, 78, 7801)), 0) / (decimal)100;
                // Sums total_amount of taxable fees only; non-taxable fees have no tax item and
                // fall out of the filter.
                decimal totalFees = fees.Where(f => f.tax_item_fee != null && f.tax_item_fee.Any(ti => ti.tx_id == taxName)).Sum(f => f.total_amount) * matter.matter_perc_shar_fees;
                decimal totalExpenses = expenses.Where(e => e.tax_item_expense != null && e.tax_item_expense.Any(ti => ti.tx_id == taxName)).Sum(e => e.total_amount) * matter.matter_perc_shar_exp;

                if (matter.matter_disc_cred != null)
                {
                    totalFees += matter.matter_disc_cred
                                        .Where(d => d.disc_cred_category == disc_cred_category.applies_fees
                                            && d.tax_matter_disc_cred != null
                                            && d.tax_matter_disc_cred.Any(t => t.tx_id == taxName))
                                        .Sum(d => d.disc_cred_amount) * matter.matter_perc_shar_fees;

                    totalExpenses += matter.matter_disc_cred
                                        .Where(d => d.disc_cred_category == disc_cred_category.applies_exp
                                            && d.tax_matter_disc_cred != null
                                            && d.tax_matter_disc_cred.Any(t => t.tx_id == taxName))
                                        .Sum(d => d.disc_cred_amount) * matter.matter_perc_shar_exp;
                }
                // The summary is numbered right after its matter, before any timekeeper, fee or
                // expense.
                _file_item_nbr += 1;
                // With taxable fees of 1000.00, a fee discount of 100.00, rate 0.10 and every line
                // taxable, tax on fees is (1000 - 100) x 0.10 = 90.00. If any line were
                // non-taxable, it would be 1000 x 0.10 = 100.00.
                return new tax_summary
                {
                    tx_id = taxName,
                    tax_total_detail_fees = totalFees.ToFixed(4),
                    tax_total_detail_expense = totalExpenses.ToFixed(4),
                    file_item_nbr = _file_item_nbr,
                    total_tax_on_fees = isVatTax ? (totalFees * Rate).ToFixed(4) : ((totalFees - matter.matter_disc_credit_fees) * Rate).ToFixed(4),
                    total_tax_on_expense = isVatTax ? (totalExpenses * Rate).ToFixed(4) :  ((totalExpenses - matter.matter_disc_credit_exp) * Rate).ToFixed(4)
                };
            }
            // No tax item means no summary; GetMatterInformation then leaves the matter tax fields
            // alone.
            return null;
        }

        /// <summary>
        /// Builds one timekeeper summary row per distinct id, level and rate across all line items,
        /// expenses as well as time, keeping the order of first appearance. Only kept rows consume
        /// a file number.
        /// </summary>
        private List<tksum> GetTkSum()
        {
            var result = new List<tksum>();
            if (InvoiceData.LineItems.Any())
            {
                foreach (var item in InvoiceData.LineItems)
                {
                    // A missing or unrecognized level falls back to Non_Lawyer, the same fallback
                    // GetFee uses.
                    if (!Enum.TryParse<tk_level>(item.XmlTimekeeperLevel, out tk_level tk_level))
                    {
                        tk_level = tk_level.Non_Lawyer;
                    }
                    // Lines with a VendorId are not tied to a timekeeper: their id and names are
                    // blank. All such lines with the same level and rate therefore collapse into
                    // one row.
                    var tksum = new tksum
                    {
                        tk_id = item.VendorId != Guid.Empty ? string.Empty : item.LedesTimeKeeperId,
                        tk_fname = item.VendorId != Guid.Empty ? string.Empty : item.TimekeeperFirstName,
                        tk_lname = item.VendorId != Guid.Empty ? string.Empty : item.TimekeeperLastName,
                        tk_level = tk_level,
                        tk_rate = item.Price.ToFixed(4),
                        extend_header = null
                    };
                    // When both names are blank, they are taken from Username. "Ann Marie Lee"
                    // gives last name "Lee" and first name "Ann Marie", while a single word fills
                    // both names. This also applies to vendor lines whose names were blanked
                    // above.
                    if (string.IsNullOrEmpty(tksum.tk_fname) && string.IsNullOrEmpty(tksum.tk_lname) && !string.IsNullOrEmpty(item.Username))
                    {
                        string[] split = item.Username.Split(' ');
                        if (split.Length > 1)
                        {
                            tksum.tk_lname = split.Last();
                            tksum.tk_fname = item.Username.Replace(tksum.tk_lname, string.Empty).Trim();
                        }
                        else
                        {
                            tksum.tk_fname = tksum.tk_lname = item.Username;
                        }
                    }
                    // Names are not part of the key, so two rows with the same id, level and rate
                    // merge, and the first row's names win.
                    if (!result.Any(s => s.tk_id == tksum.tk_id && s.tk_level == tksum.tk_level && s.tk_rate == tksum.tk_rate))
                    {
                        _file_item_nbr += 1;
                        tksum.file_item_nbr = _file_item_nbr;
                        result.Add(tksum);
                    }
                }
            }
            return result;
        }

        private List<fee> GetFee(firm firm)
        {
            var result = new List<fee>();
            // Line items whose ClassName is "time", in any letter case, become fees. GetExpenses
            // takes all the others, so each line item lands in exactly one of the two lists.
            var feeItems = InvoiceData.LineItems.Where(x => x.ClassName.ToLower().Equals("time")).ToList();

            // The tax name is read once per call, and stays empty when the invoice has no tax
            // item.
            var taxName = string.Empty;
            if (InvoiceData.TaxItem != Guid.Empty)
            {
                taxName = _requestManager.GetFieldValue(InvoiceData.TaxItem, 78, 1026).ToString();
            }
            // No time lines means no fees. The caller's discount and total logic then treats the
            // fee side as empty.
            if (!feeItems.Any())
            {
                return result;
            }
            foreach (var item in feeItems)
            {
                // Work location is the firm's state. Units are passed through ToFixed(2) and money
                // through ToFixed(4). Base and total are the same line total because no per-item
                // discount is applied.
                var fee = new fee
                {
                    charge_date = item.Date.ToString("yyyy-MM-dd"),
                    tk_id = item.LedesTimeKeeperId,
                    fee_work_location = firm.lf_address.state_province,
                    charge_desc = item.Description,
                    task_code = item.LedesTaskCode,
                    task_activity = item.LedesActivityCode,
                    units = item.Quantity.ToFixed(2),
                    rate = item.Price.ToFixed(4),
                    base_amount = item.Total.ToFixed(4),
                    item_disc_cred_amount = 0.0000m,
                    total_amount = item.Total.ToFixed(4)
                };

                // A missing LEDES task code falls back to the first four characters of
                // ProductName: "Research" gives "Rese". Names of four characters or fewer are used
                // whole.
                if (string.IsNullOrEmpty(fee.task_code))
                {
                    fee.task_code = item.ProductName.Length > 4 ? item.ProductName.Substring(0, 4) : item.ProductName;
                }

                // The same four-character fallback applies to the activity code, using
                // SecondaryCodeName.
                if (string.IsNullOrEmpty(fee.task_activity))
                {
                    fee.task_activity = item.SecondaryCodeName.Length > 4 ? item.SecondaryCodeName.Substring(0, 4) : item.SecondaryCodeName;
                }

                // Unrecognized levels become Non_Lawyer, matching the timekeeper rows in GetTkSum.
                if (!Enum.TryParse<tk_level>(item.XmlTimekeeperLevel, out tk_level tk_Level))
                {
                    tk_Level = tk_level.Non_Lawyer;
                }
                fee.tk_level = tk_Level;

                // F for flat-rate lines and U otherwise. U is also the fallback if parsing fails.
                if (!Enum.TryParse<charge_type>(item.IsFlatRate ? "F" : "U", out charge_type charge_Type))
                {
                    charge_Type = charge_type.U;
                }
                fee.charge_type = charge_Type;
                // Only taxable lines get a tax item. GetTaxSummary later uses that tax item to
                // decide which fees count toward taxable totals.
                if (item.IsTaxable)
                {
                    fee.tax_item_fee = GetTaxItemFee(taxName);
                }
                result.Add(fee);
            }
            return result;
        }
        
        private List<expense> GetExpenses(firm firm)
        {
            var result = new List<expense>();
            // Everything that is not a "time" line, so expenses and fees never overlap.
            var expenseItems = InvoiceData.LineItems.Where(x => !x.ClassName.ToLower().Equals("time")).ToList();

            // Read the same way as in GetFee, so fee and expense tax items share one name.
            var taxName = string.Empty;
            if (InvoiceData.TaxItem != Guid.Empty)
            {
                taxName = _requestManager.GetFieldValue(InvoiceData.TaxItem, 78, 1026).ToString();
            }
            if (!expenseItems.Any())
            {
                return result;
            }
            foreach (var item in expenseItems)
            {
                // charge_dateSpecified is set so the date is always serialized. The work location
                // again comes from the firm's state.
                var expense = new expense
                {
                    charge_date = item.Date.ToString("yyyy-MM-dd"),
                    charge_dateSpecified = true,
                    work_location = firm.lf_address.state_province,
                    charge_desc = item.Description,
                    expense_code = item.LedesTaskCode,
                    units = item.Quantity.ToFixed(2),
                    rate = item.Price.ToFixed(4),
                    base_amount = item.Total.ToFixed(4),
                    item_disc_cred_amount = 0.0000m,
                    total_amount = item.Total.ToFixed(4)
                };

                // Expenses have no activity code. A missing expense code falls back to ProductName
                // cut to four characters, as in GetFee.
                if (string.IsNullOrEmpty(expense.expense_code))
                {
                    expense.expense_code = item.ProductName.Length > 4 ? item.ProductName.Substring(0, 4) : item.ProductName;
                }
                
                // F for flat-rate lines and U otherwise, with U as the fallback.
                if (!Enum.TryParse<charge_type>(item.IsFlatRate ? "F" : "U", out charge_type charge_types))
                {
                    charge_types = charge_type.U;
                }
                expense.charge_type = charge_types;

                // As with fees, only taxable lines carry a tax item for GetTaxSummary to count.
                if (item.IsTaxable)
                {
                    expense.tax_item_expense = GetTaxItemExpense(taxName);
                }
                result.Add(expense);
            }
            return result;
        }

        /// <summary>
        /// Provides the taxitem information.
        /// </summary>
        /// <param name="taxId">The taxId.</param>
        /// <returns>The taxitem information.</returns>
        private tax_item_fee[] GetTaxItemFee(string taxId)
        {
            // A one-element array whose tx_id is the tax name. With no tax item on the invoice,
            // the name is empty.
            return new List<tax_item_fee>
                   {
                       new tax_item_fee
                       {
                           tx_id = taxId
                       }
                   }.ToArray();
        }

        /// <summary>
        /// creates tax-item element for expenses.
        /// </summary>
        /// <param name="taxId">The taxId.</param>
        /// <returns>The taxitem information for expenses.</returns>
        private tax_item_expense[] GetTaxItemExpense(string taxId)
        {
            // Same shape as GetTaxItemFee, for expenses.
            return new List<tax_item_expense>
                   {
                       new tax_item_expense
                       {
                           tx_id = taxId
                       }
                   }.ToArray();
        }

        /// <summary>
        /// Verifies the ledes data to check for any errors.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="ledes">The ledes data to verify.</param>
        private void VerifyData(EBillResult result, ledesxmlebilling203 ledes)
        {
            // Firm verification descends into clients, invoices, matters, timekeepers, fees and
            // expenses, and taxes are checked afterwards. Checks add errors and keep going, so one
            // run reports every missing field rather than stopping at the first one.
            VerifyFirmInformation(result, ledes.firm);
            VerifyTaxInformation(result, ledes.tax);
        }

        /// <summary>
        /// Verifies the firm information
        /// </summary>
        /// <param name="result">The result</param>
        /// <param name="firm">firm information</param>
        private void VerifyFirmInformation(EBillResult result, firm firm)
        {
            // check for nulls
            if (firm == null)
            {
                // Both positions are -1 because the error belongs to no row. The arguments that
                // follow are the field path, the invoice id and name, and a readable label.
                result.Errors.Add(
                    EBillValidationType.Required.ToError(-1,
                    -1,
                    "Firm information",
                    InvoiceData.InvoiceId,
                    InvoiceData.InvoiceName,
                    "Firm information"));
                // Returns early because every check below dereferences firm.
                return;
            }
            //Law Firm Tax Id
            if (string.IsNullOrEmpty(firm.lf_vendor_id))
            {
                // Firm errors name whatever InvoiceData holds at this point: in a single run the
                // one invoice, in a batch the last invoice with line items, where GenerateEBill's
                // loop left it.
                result.Errors.Add(
                    EBillValidationType.Required.ToError(-1,
                    -1,
                    "firm.lf_vendor_id",
                    InvoiceData.InvoiceId,
                    InvoiceData.InvoiceName,
                    "Law firm tax id"));
            }
            //Law Firm Name
            if (string.IsNullOrEmpty(firm.lf_name))
            {
                result.Errors.Add(
                    EBillValidationType.Required.ToError(-1,
                    -1,
                    "firm.lf_name",
                    InvoiceData.InvoiceId,
                    InvoiceData.InvoiceName,
                    "Law firm name"));
            }
            //Law Firm Address Line
            if (string.IsNullOrEmpty(firm.lf_address.address_1))
            {
                // GetFirmInformation always creates lf_address and lf_billing_contact, so these
                // nested reads need no null checks. Empty values come from missing settings.
                result.Errors.Add(
                    EBillValidationType.Required.ToError(-1,
                    -1,
                    "firm.lf_address.address_1",
                    InvoiceData.InvoiceId,
                    InvoiceData.InvoiceName,
                    "Law firm address"));
            }
            //Law Firm City
            if (string.IsNullOrEmpty(firm.lf_address.city))
            {
                result.Errors.Add(
                    EBillValidationType.Required.ToError(-1,
                    -1,
                    "firm.lf_address.city",
                    InvoiceData.InvoiceId,
                    InvoiceData.InvoiceName,
                    "Law firm city"));
            }
            //Law Firm Telephone
            if (string.IsNullOrEmpty(firm.lf_address.phone))
            {
                result.Errors.Add(
                    EBillValidationType.Required.ToError(-1,
                    -1,
                    "firm.lf_address.phone",
                    InvoiceData.InvoiceId,
                    InvoiceData.InvoiceName,
                    "Law firm phone"));
            }
            //Law Firm Billing Contact Firstname
            if (string.IsNullOrEmpty(firm.lf_billing_contact.contact_fname))
            {
                result.Errors.Add(
                    EBillValidationType.Required.ToError(-1,
                    -1,
                    "firm.lf_billing_contact.contact_fname",
                    InvoiceData.InvoiceId,
                    InvoiceData.InvoiceName,
                    "Law firm billing contact first name"));
            }
            //Law Firm Billing Contact Lastname
            if (string.IsNullOrEmpty(firm.lf_billing_contact.contact_lname))
            {
                result.Errors.Add(
                    EBillValidationType.Required.ToError(-1,
                    -1,
                    "firm.lf_billing_contact.contact_lname",
                    InvoiceData.InvoiceId,
                    InvoiceData.InvoiceName,
                    "Law firm billing contact last name"));
            }
            //Law Firm Billing Contact Email
            if (string.IsNullOrEmpty(firm.lf_billing_contact.contact_email))
            {
                result.Errors.Add(
                    EBillValidationType.Required.ToError(-1,
                    -1,
                    "firm.lf_billing_contact.contact_email",
                    InvoiceData.InvoiceId,
                    InvoiceData.InvoiceName,
                    "Law firm billing contact email"));
            }
            //Source App
            if (string.IsNullOrEmpty(firm.source_app))
            {
                // source_app is fixed in GetFirmInformation, so this check only fails for a firm
                // built some other way.
                result.Errors.Add(
                    EBillValidationType.Required.ToError(-1,
                    -1,
                    "firm.source_app",
                    InvoiceData.InvoiceId,
                    InvoiceData.InvoiceName,
                    "Source app"));
            }
            //App Version
            if (string.IsNullOrEmpty(firm.app_version))
            {
                // Fails when the server setting read for app_version is empty.
                result.Errors.Add(
                    EBillValidationType.Required.ToError(-1,
                    -1,
                    "firm.app_version",
                    InvoiceData.InvoiceId,
                    InvoiceData.InvoiceName,
                    "App versio"));
            }
            // verify client information
            VerifyClientInformation(result, firm);
        }

        /// <summary>
        /// Verifies the tax information
        /// </summary>
        /// <param name="result">The result</param>
        /// <param name="taxs">tax information</param>
        private void VerifyTaxInformation(EBillResult result, tax[] taxs)
        {
            // Tax errors name the invoice that the client and invoice checks visited last, since
            // those checks switch InvoiceData and leave it switched.
            if (taxs != null && taxs.Any())
            {
                foreach (var tax in taxs)
                {
                    //Tax Id
                    if (string.IsNullOrEmpty(tax.tx_id))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "tax.tx_id",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Tax Id"));
                    }
                    //Tax ID Number
                    if (string.IsNullOrEmpty(tax.tax_id_number))
                    {
                        // Filled from a server setting in GetTaxInformation, so an empty setting
                        // fails every tax entry.
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "tax.tax_id_number",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Firm's tax"));
                    }

                    //Tax Type
                    if (string.IsNullOrEmpty(tax.tax_type))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "tax.tax_type",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Tax type"));
                    }
                    //Tax Jurisdiction
                    if (string.IsNullOrEmpty(tax.taxing_jurisdiction))
                    {
                        // Taken from the tax item or group member; an empty jurisdiction is
                        // reported for each affected entry.
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "tax.taxing_jurisdiction",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Tax jurisdiction"));
                    }
                }
            }
        }

        /// <summary>
        /// The invoice a client or invoice element of a batch was made from; else the current invoice
        /// </summary>
        private InvoiceModel InvoiceModelOf(object ledesElement)
        {
            // Batch elements map to their source invoice. Anything else, including every element
            // of a single-invoice run because the map is filled only in batches, falls back to the
            // current InvoiceData.
            return _invoiceModels.TryGetValue(ledesElement, out var invoiceModel) ? invoiceModel : InvoiceData;
        }

        /// <summary>
        /// Verifies the client information
        /// </summary>
        /// <param name="result">The result</param>
        /// <param name="firm">client information</param>
        private void VerifyClientInformation(EBillResult result, firm firm)
        {
            // GenerateEBill always assigns the client array before verification, so it is not null
            // here, though it may be empty.
            if (firm.client.Any())
            {
                foreach (var client in firm.client)
                {
                    // Switches InvoiceData so that this client's errors name its source invoice.
                    // It is not restored afterwards, so later checks and the caller see the last
                    // verified model.
                    InvoiceData = InvoiceModelOf(client);
                    //Client Id
                    if (string.IsNullOrEmpty(client.cl_lf_id))
                    {
                        // With the vendor id fallback in GetClientInformation, this fails only
                        // when both the setting and the vendor id are empty.
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "client.cl_lf_id",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Firm assigned client id"));
                    }
                    //Client Name
                    if (string.IsNullOrEmpty(client.cl_name))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "client.cl_name",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Firm assigned client name"));
                    }
                    //Client.Address 1
                    if (string.IsNullOrEmpty(client.cl_address.address_1))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "client.cl_address.address_1",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Client address"));
                    }
                    //Client.City
                    if (string.IsNullOrEmpty(client.cl_address.city))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "client.client.cl_address.city",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Client city"));
                    }
                    //Client.Telephone
                    if (string.IsNullOrEmpty(client.cl_address.phone))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "client.client.cl_address.phone",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Client phone"));
                    }
                    // verify invoice information
                    VerifyInvoiceInformation(result, client);
                }
            }
        }

        /// <summary>
        /// Verifies the invoice information
        /// </summary>
        /// <param name="result">The result</param>
        /// <param name="client">invoice information</param>
        private void VerifyInvoiceInformation(EBillResult result, client client)
        {
            // Every client in the list receives its invoice array before verification, in both the
            // single and the batch path.
            if (client.invoice.Any())
            {
                foreach (var invoice in client.invoice)
                {
                    // Switching per invoice matters because a client's later invoices come from
                    // different models than the one that built the client.
                    InvoiceData = InvoiceModelOf(invoice);
                    //Invoice Id
                    if (string.IsNullOrEmpty(invoice.inv_id))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "invoice.inv_id",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Invoice id"));
                    }
                    //Invoice Date
                    if (string.IsNullOrEmpty(invoice.inv_date))
                    {
                        // Empty only when the INVOICE_DATE value was empty, since non-empty values
                        // are reformatted as dates.
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "invoice.inv_date",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Invoice date"));
                    }
                    //Invoice Start Date
                    if (string.IsNullOrEmpty(invoice.inv_start_date))
                    {
                        // Start and end dates come from the line items' dates in
                        // GetInvoiceInformation, not from settings.
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "invoice.inv_start_date",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Invoice start date"));
                    }
                    //Invoice End Date
                    if (string.IsNullOrEmpty(invoice.inv_end_date))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "invoice.inv_end_date",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Invoice end date"));
                    }
                    // verify matter information
                    VerifyMatterInformation(result, invoice.matter.FirstOrDefault());
                }
            }
        }

        /// <summary>
        /// Verifies the matter information
        /// </summary>
        /// <param name="result">The result</param>
        /// <param name="matter">matter information</param>
        private void VerifyMatterInformation(EBillResult result, matter matter)
        {
            // FirstOrDefault gives null for an empty matter array. The matter is then reported
            // missing, and its timekeepers, fees and expenses go unchecked.
            if (matter == null)
            {
                result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "Matter_information",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Matter information"));
                return;
            }
            //Client Matter Number
            if (string.IsNullOrEmpty(matter.cl_matter_id))
            {
                // Matter fields come from settings, so each empty setting produces one error per
                // invoice.
                result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "matter.cl_matter_id",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Client matter id"));
            }
            //Law Firm Matter
            if (string.IsNullOrEmpty(matter.lf_matter_id))
            {
                result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "matter.lf_matter_id",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Law firm matter id"));
            }
            //Matter Name
            if (string.IsNullOrEmpty(matter.matter_name))
            {
                result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "matter.matter_name",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Matter name"));
            }
            // verify tk information
            VerifyTksumInformation(result, matter);
            // verify fees information
            VerifyFeeInformation(result, matter);
            // verify expense information
            VerifyExpenseInformation(result, matter);
        }

        /// <summary>
        /// Verify the timekeeper information
        /// </summary>
        /// <param name="result">The result</param>
        /// <param name="matter">timekeeper information</param>
        private void VerifyTksumInformation(EBillResult result, matter matter)
        {
            // Timekeeper id and last name must come together: a row with neither, such as a vendor
            // row, passes, while one without the other is flagged. A first name is required only
            // when there is an id.
            if (matter.tksum.Any())
            {
                foreach (var tkSum in matter.tksum)
                {
                    // tk_id
                    if (string.IsNullOrEmpty(tkSum.tk_id) && !string.IsNullOrEmpty(tkSum.tk_lname))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "tksum.tk_id",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Timekeeper id"));
                    }
                    //tk_lname
                    if (string.IsNullOrEmpty(tkSum.tk_lname) && !string.IsNullOrEmpty(tkSum.tk_id))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "tksum.tk_lname",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Timekeeper last name"));
                    }
                    //tk_fname
                    if (string.IsNullOrEmpty(tkSum.tk_fname) && !string.IsNullOrEmpty(tkSum.tk_id))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "tksum.tk_fname",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Timekeeper first name"));
                    }
                }
            }
        }

        /// <summary>
        /// Verify the fee information
        /// </summary>
        /// <param name="result">The result</param>
        /// <param name="matter">fee information</param>
        private void VerifyFeeInformation(EBillResult result, matter matter)
        {
            // charge_date is always filled from the line item's date in GetFee, so in practice
            // only an empty description is reported here.
            if (matter.fee.Any())
            {
                foreach (var fee in matter.fee)
                {
                    //charge_date
                    if (string.IsNullOrEmpty(fee.charge_date))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "fee.charge_date",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Fee charge date"));
                    }
                    //charge_desc
                    if (string.IsNullOrEmpty(fee.charge_desc))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "fee.charge_desc",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Fee charge description"));
                    }
                }
            }
        }

        /// <summary>
        /// Verify the expense information
        /// </summary>
        /// <param name="result">The result</param>
        /// <param name="matter">expense information</param>
        private void VerifyExpenseInformation(EBillResult result, matter matter)
        {
            // As with fees, the date is always set from the line item, so an empty description is
            // the likely failure. The field paths reuse the fee prefix as written.
            if (matter.expense.Any())
            {
                foreach (var expense in matter.expense)
                {
                    //charge_date
                    if (string.IsNullOrEmpty(expense.charge_date))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "fee.charge_date",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Expense charge date"));
                    }
                    //charge_desc
                    if (string.IsNullOrEmpty(expense.charge_desc))
                    {
                        result.Errors.Add(
                            EBillValidationType.Required.ToError(-1,
                            -1,
                            "fee.charge_desc",
                            InvoiceData.InvoiceId,
                            InvoiceData.InvoiceName,
                            "Expense charge description"));
                    }
                }
            }
        }
    }
}
