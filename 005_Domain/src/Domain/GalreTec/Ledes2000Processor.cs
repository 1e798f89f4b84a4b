/*
 * Builds an e-bill as a ledesxml document. The constructor registers the setting keys that the
 * base class exposes through AllKeys. GenerateEBill fills one tree: firm data comes from system
 * settings, and there is one client for each invoice that has line items. Each client holds an
 * invoice, a matter, and the matter's timekeeper summaries, fees and expenses, all read from the
 * inherited InvoiceData. GenerateEBill and VerifyData reassign InvoiceData while walking
 * MultiInvoiceData, so every builder and verifier works on whichever invoice is current.
 * Verification adds Required errors to the result before the tree is serialized to an XML string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using System.Xml.Serialization;
using Mesa;

namespace Domain.GalreTec
{
    public class Ledes2000Processor : EbillProcessor
    {
		#region Fields

		/// <summary>
		/// This is the same manager handed to the base constructor. GetFirmInformation reads
		/// invoice grid settings, the EBilling settings group and a server setting through it.
		/// </summary>
		private ICBRequestManager _requestManager;

		#endregion Fields

		#region Properties

		protected string LedesVersionId { get; set; }
		/// <summary>
		/// Filled once in the constructor and exposed through AllKeys. Most builders below look up
		/// their values by these keys through GetInvoiceValueBySettingKey.
		/// </summary>
		protected List<EBillSettingsValueView> KeysAndDefaults { get; } = new List<EBillSettingsValueView>();
		protected override IEnumerable<EBillSettingsValueView> AllKeys => KeysAndDefaults;

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Registers the setting keys in client, invoice and matter groups. Only INVOICE_NUMBER,
		/// INVOICE_DATE, INVOICE_START_DATE and INVOICE_END_DATE are flagged IsRequired.
		/// </summary>
		public Ledes2000Processor(ICBRequestManager requestManager) : base(requestManager)
		{
			_requestManager = requestManager;
			#region INITIALIZE KEYS AND DEFAULTS

			LedesVersionId = "Ledges2000";

			// INVOICE_DATE is the only entry built with a value delegate. It reads
			// InvoiceData.IssueDate each time it is invoked, so once GenerateEBill reassigns
			// InvoiceData it yields the date of the current invoice.
			KeysAndDefaults.AddRange(
				new[]
				{
					#region CLIENT INFORMATION

					new EBillSettingsValueView
					{
						Key = "CLIENT_ID",
						FriendlyName = "Client Id",
						ObjectType = (int) ObjectType.UserDefined,
						ToolTip = "The law firm, client or third party assigned client code.",
					},
					new EBillSettingsValueView
					{
						Key = "CLIENT_NAME",
						FriendlyName = "Client Name",
						ObjectType = (int) ObjectType.UserDefined,
						ToolTip = "The name of the client. ",
					},
					new EBillSettingsValueView
					{
						Key = "CLIENT_FAX",
						FriendlyName = "Client Fax",
						ToolTip = "The fax number of parent.",
					},
					new EBillSettingsValueView
					{
						Key = "CLIENT_TAX_ID",
						FriendlyName = "Client Tax Id",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "Client taxpayer-id.",
					},
					new EBillSettingsValueView
					{
						Key = "CLIENT_CONTACT_FNAME",
						FriendlyName = "Client contact first name",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "Client contact first name.",
					},
					new EBillSettingsValueView
					{
						Key = "CLIENT_CONTACT_LNAME",
						FriendlyName = "Client contact last name",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "Client contact last name.",
					},
					new EBillSettingsValueView
					{
						Key = "CLIENT_EMAIL",
						FriendlyName = "Client email",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "The email address of the client.",
					},
					new EBillSettingsValueView
					{
						Key = "CLIENT_CONTACT_PHONE",
						FriendlyName = "Client contact phone",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "The phone number of the client contact.",
					},
					new EBillSettingsValueView
					{
						Key = "FIRM_ASSIGNED_CLIENT_ID",
						FriendlyName = "Firm assigned client id",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip= "An optional field to carry a client's assigned firm id. This allows the firm to 'not' collide their own number.",
					},
					new EBillSettingsValueView
					{
						Key = "EFT_AGREEMENT_NUMBER",
						FriendlyName = "EFT Agreement Number",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip= "Id of a previously executed Electronic Funds Transfer agreement.",
					},
					new EBillSettingsValueView
					{
						Key = "CLIENT_MATTER_VARIABLE_1",
						FriendlyName = "Client matter variable 1",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip= "Used to pass a client specific value in the core matter segment. This value would be expected to be a data attribute of the 'matter'. First of two variables provided.",
					},
					new EBillSettingsValueView
					{
						Key = "CLIENT_MATTER_VARIABLE_2",
						FriendlyName = "Client matter variable 2",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip= "Used to pass a client specific value in the core matter segment. This value would be expected to be a data attribute of the 'matter'. Second of two variables provided.",
					},

					#endregion CLIENT INFORMATION

					#region INVOICE INFORMATION

					new EBillSettingsValueView
					{
						Key = "INVOICE_NUMBER",
						FriendlyName = "Invoice Number",
						ObjectType = (int) ObjectType.Undefined,
						IsRequired = true,
						ToolTip = "The billing firm assigned invoice number or code.",
					},
					new EBillSettingsValueView((line, i, isMultiple, entityName) => InvoiceData.IssueDate)
					{
						Key = "INVOICE_DATE",
						FriendlyName = "Invoice Date",
						IsRequired = true,
						DataType = "DateTime",
						ToolTip = "The invoice date.",
					},
					new EBillSettingsValueView
					{
						Key = "INVOICE_DUE_DATE",
						FriendlyName = "Invoice Due Date",
						ObjectType = (int) ObjectType.Undefined,
						DataType = "DateTime",
						ToolTip = "The law firm assigned date the invoice is due.",
					},
					new EBillSettingsValueView
					{
						Key = "INVOICE_CURRENCY",
						FriendlyName = "Invoice Currency",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "The currency for this invoice.",
					},
					new EBillSettingsValueView
					{
						Key = "INVOICE_START_DATE",
						FriendlyName = "Billing Start Date",
						ObjectType = (int) ObjectType.Undefined,
						IsRequired = true,
						DataType = "DateTime",
						ToolTip = "The starting date for the billing period.",
					},
					new EBillSettingsValueView
					{
						Key = "INVOICE_END_DATE",
						FriendlyName = "Billing End Date",
						ObjectType = (int) ObjectType.Undefined,
						IsRequired = true,
						DataType = "DateTime",
						ToolTip = "The ending date for the billing period.",
					},
					new EBillSettingsValueView
					{
						Key = "INVOICE_DESCRIPTION",
						FriendlyName = "Invoice Description",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "A descriptive summary of work performed.",
					},

					#endregion INVOICE INFORMATION

					#region MATTER INFORMATION

					new EBillSettingsValueView
					{
						Key = "MATTER",
						FriendlyName = "Matter",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "Matter.",
					},
					new EBillSettingsValueView
					{
						Key = "MATTER_NAME",
						FriendlyName = "Matter name",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "The descriptive name of the matter.",
					},
					new EBillSettingsValueView
					{
						Key = "MATTER_DESCRIPTION",
						FriendlyName = "Matter Description",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "Description of work performed this period.",
					},
					new EBillSettingsValueView
					{
						Key = "MATTER_ATTORNEY",
						FriendlyName = "Matter Attorney",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "The individual in the firm who has primary responsibility for managing the matter.",
					},
					new EBillSettingsValueView
					{
						Key = "MATTER_ATTORNEY_PHONE",
						FriendlyName = "Matter Attorney Work phone",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "The phone number of the firm managing contact.",
					},
					new EBillSettingsValueView
					{
						Key = "MATTER_ATTORNEY_EMAIL",
						FriendlyName = "Matter Attorney primary email",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "The email address of the firm managing contact.",
					},
					new EBillSettingsValueView
					{
						Key = "MATTER_BILLING_TYPE",
						FriendlyName = "Matter billing type",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "Code indicating how the matter is billed.",
					},
					new EBillSettingsValueView
					{
						Key = "INVOICE_FINAL_BILL",
						FriendlyName = "Matter final bill",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "Field used to specify whether this is the final bill for the matter.",
					},
					new EBillSettingsValueView
					{
						Key = "MATTER_NUMBER",
						FriendlyName = "Matter number",
						ObjectType = (int) ObjectType.Undefined,
						ToolTip = "The law firm assigned matter id or case reference number. Multiple lf_matter_id's can be billed in the same invoice.",
					}
					#endregion MATTER INFORMATION
				});

			#endregion INITIALIZE KEYS AND DEFAULTS
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Matching is case-insensitive through ToLower, so "DateTime" and "datetime" both map to
		/// the eight-digit yyyyMMdd form. "0.00##" keeps two to four decimals: 12.5 becomes "12.50"
		/// and 1.23456 becomes "1.2346". Null, empty and any other type get an empty format.
		/// </summary>
		protected override string GetDefaultFormat(string dataType)
		{
			if (string.IsNullOrEmpty(dataType))
			{
				return string.Empty;
			}

			switch (dataType.ToLower())
			{
				case "datetime":
					return "yyyyMMdd";
				case "decimal":
					return "0.00##";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Builds the firm, then the clients, then verifies the whole tree, and serializes it only
		/// when validation passed or is skipped. Errors are collected on the result rather than
		/// thrown.
		/// </summary>
		protected override EBillResult GenerateEBill()
		{
			var result = new EBillResult();
			var ledes2000 = new ledesxml();
			ledes2000.firm = GetFirmInformation();
			var clients = new List<ledesxmlClient>();
			// The single-invoice path runs only when InvoiceData has line items. Otherwise, each
			// entry of MultiInvoiceData with line items becomes its own client. If neither source
			// yields any, client ends up as an empty array.
			if (InvoiceData != null && !NorleNiaBase.CollectionIsNullOrEmpty(InvoiceData.LineItems))
			{
				clients.Add(GetClientInformation(ledes2000.firm));
			}
			else if (MultiInvoiceData != null)
			{
				foreach (var invoice in MultiInvoiceData)
				{
					if (!NorleNiaBase.CollectionIsNullOrEmpty(invoice.LineItems))
					{
						// InvoiceData must be set before GetClientInformation, because every
						// builder below it reads the current invoice from that property. After the
						// loop it holds the last invoice that had line items.
						InvoiceData = invoice;
					clients.Add(GetClientInformation(ledes2000.firm));
					}
				}
			}

			ledes2000.client = clients.ToArray();

			// set errors before validation
			VerifyData(result, ledes2000);

            // Check for errors
            if (result.Errors.Any())
            {
                // Each error type is reported once. DistinctErrors holds the ValidationTypes
                // entries whose TypeId appears among the collected errors.
                var distinctErrorTypes = result.Errors.Select(e => e.ErrorTypeId).Distinct();
                result.DistinctErrors = EBillValidationType
                    .ValidationTypes.Where(ve => distinctErrorTypes.Contains(ve.TypeId)).ToList();
                result.IsValid = false;
            }

            // When SkipValidation is set, the file is produced and IsValid is forced to true, even
            // though Errors and DistinctErrors stay filled.
            if (SkipValidation || result.IsValid)
			{
				result.IsValid = true;
				using (var stringWriter = new StringWriter())
				{
					var serializer = new XmlSerializer(typeof(ledesxml));
					serializer.Serialize(stringWriter, ledes2000);
                    // A StringWriter reports UTF-16, so XmlSerializer writes encoding="utf-16"
                    // into the declaration. Only that label is rewritten here; the characters of
                    // the returned string are not re-encoded.
                    result.FileData = stringWriter.ToString().Replace("encoding=\"utf-16\"", "encoding=\"utf-8\"");
                    // By default XmlSerializer declares the xsi and xsd namespaces on the root
                    // element. Both attributes are removed from the output text.
                    result.FileData = result.FileData.Replace(" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", "");
                    result.FileData = result.FileData.Replace(" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", "");
				}
			}

			// return model
			return result;
		}

		/// <summary>
		/// Each EBilling value is looked up by SettingKey. A missing key yields an empty string
		/// rather than null, so VerifyFirmInformation reports it as missing. lf_tax_id is read from
		/// EBilling_LawFirmId and lf_id from EBilling_LawFirmIdentity.
		/// </summary>
		private ledesxmlFirm GetFirmInformation()
		{
			#region Get Data
		    var invoiceSettings = _requestManager.GetInvoiceGridSettings();
            var settingsGroup = _requestManager.GetSystemSettingsForNonDefinedGroupLedes("EBilling");
			#endregion Get Data

			var firm = new ledesxmlFirm();

			firm.lf_tax_id = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmId")?.Value.ToString() ?? string.Empty;
			firm.lf_id = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmIdentity")?.Value.ToString() ?? string.Empty;
			firm.lf_name = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmName")?.Value.ToString() ?? string.Empty;

			firm.lf_address = new ledesxmlFirmLf_address();
			firm.lf_address.address_info = new ledesxmlFirmLf_addressAddress_info();
			firm.lf_address.address_info.address_1 = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmAddress1")?.Value.ToString() ?? string.Empty;
			firm.lf_address.address_info.address_2 = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmAddress2")?.Value.ToString() ?? string.Empty;
			firm.lf_address.address_info.city = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmCity")?.Value.ToString() ?? string.Empty;
			firm.lf_address.address_info.state_province = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmStateOrRegion")?.Value.ToString() ?? string.Empty;
			firm.lf_address.address_info.zip_postal_code = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmPostCode")?.Value.ToString() ?? string.Empty;
			// Phone and fax come from the invoice grid settings, not from the EBilling group, and
			// are not defaulted to an empty string.
			firm.lf_address.address_info.phone = invoiceSettings.CompanyPhone;
			firm.lf_address.address_info.fax = invoiceSettings.CompanyFax;

			// The remit address reads the same keys as the main address, so both blocks always
			// carry identical values.
			firm.lf_remit_address = new ledesxmlFirmLf_remit_address();
			firm.lf_remit_address.address_info = new ledesxmlFirmLf_remit_addressAddress_info();
			firm.lf_remit_address.address_info.address_1 = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmAddress1")?.Value.ToString() ?? string.Empty;
			firm.lf_remit_address.address_info.address_2 = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmAddress2")?.Value.ToString() ?? string.Empty;
			firm.lf_remit_address.address_info.city = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmCity")?.Value.ToString() ?? string.Empty;
			firm.lf_remit_address.address_info.state_province = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmStateOrRegion")?.Value.ToString() ?? string.Empty;
			firm.lf_remit_address.address_info.zip_postal_code = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmPostCode")?.Value.ToString() ?? string.Empty;
			firm.lf_remit_address.address_info.phone = invoiceSettings.CompanyPhone;
			firm.lf_remit_address.address_info.fax = invoiceSettings.CompanyFax;

			firm.lf_billing_contact_lname = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_ContactLastname")?.Value.ToString() ?? string.Empty;
			firm.lf_billing_contact_fname = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_ContactFirstname")?.Value.ToString() ?? string.Empty;
			firm.lf_billing_contact_id = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_ContactId")?.Value.ToString() ?? string.Empty;
			firm.lf_billing_contact_phone = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_ContactPhone")?.Value.ToString() ?? string.Empty;
			firm.lf_billing_contact_fax = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_ContactFax")?.Value.ToString() ?? string.Empty;
			firm.lf_billing_contact_email = settingsGroup.Settings.FirstOrDefault(s => s.SettingKey == "EBilling_ContactEmail")?.Value.ToString() ?? string.Empty;

			// source_app is a fixed string and app_version is the EnterpriseServerId server
			// setting. VerifyFirmInformation requires both to be non-empty.
			firm.source_app = "Torlaro";
			firm.app_version = _requestManager.GetServerSetting("EnterpriseServerId");
			return firm;
		}

		/// <summary>
		/// The address lines and phone come straight from InvoiceData.BillToInfo; the remaining
		/// fields come from invoice setting keys. The invoice is attached only after the client
		/// object exists, because the matter copies client.cl_id into cl_matter_id.
		/// </summary>
		private ledesxmlClient GetClientInformation(ledesxmlFirm firm)
		{
			var client = new ledesxmlClient
			{
				cl_id = GetInvoiceValueBySettingKey("CLIENT_ID"),
				cl_lf_id = GetInvoiceValueBySettingKey("FIRM_ASSIGNED_CLIENT_ID"),
				cl_name = GetInvoiceValueBySettingKey("CLIENT_NAME"),
				cl_address = new ledesxmlClientCl_address
				{
					address_info = new ledesxmlClientCl_addressAddress_info
					{
						address_1 = InvoiceData.BillToInfo.Address1,
						address_2 = InvoiceData.BillToInfo.Address2,
						city = InvoiceData.BillToInfo.City,
						state_province = InvoiceData.BillToInfo.State,
						zip_postal_code = InvoiceData.BillToInfo.Zip,
						phone = InvoiceData.BillToInfo.BillToPhoneNumber,
						fax = GetInvoiceValueBySettingKey("CLIENT_FAX"),
					}
				},
				cl_email = GetInvoiceValueBySettingKey("CLIENT_EMAIL"),
				cl_contact_fname = GetInvoiceValueBySettingKey("CLIENT_CONTACT_FNAME"),
				cl_contact_lname = GetInvoiceValueBySettingKey("CLIENT_CONTACT_LNAME"),
				cl_tax_id = GetInvoiceValueBySettingKey("CLIENT_TAX_ID"),
			};
			client.invoice = GetClientInvoice(client, firm);
			return client;
		}

		private ledesxmlClientInvoice GetClientInvoice(ledesxmlClient client, ledesxmlFirm firm)
		{
			var invoice = new ledesxmlClientInvoice()
			{
				inv_id = GetInvoiceValueBySettingKey("INVOICE_NUMBER"),
			};
			var invDate = GetInvoiceValueBySettingKey("INVOICE_DATE");
			// Setting values are parsed with Convert.ToDateTime and rewritten as yyyy-MM-dd. An
			// empty value passes through unchanged so that VerifyInvoiceInformation can flag it.
			// These hyphenated dates differ from the yyyyMMdd charge dates on fees and expenses.
			invoice.inv_date = string.IsNullOrEmpty(invDate) ? invDate : Convert.ToDateTime(invDate).ToString("yyyy-MM-dd");

			var invDueDate = GetInvoiceValueBySettingKey("INVOICE_DUE_DATE");
			invoice.inv_due_date = string.IsNullOrEmpty(invDueDate) ? invDueDate : Convert.ToDateTime(invDueDate).ToString("yyyy-MM-dd");

			// The billing period comes from the earliest and latest line item Date, not from the
			// INVOICE_START_DATE or INVOICE_END_DATE keys. For example, lines dated the 3rd, 10th
			// and 28th of a month give the 3rd as start and the 28th as end. Both stay empty only
			// when there are no line items.
			var firstLine = InvoiceData.LineItems.OrderBy(x => x.Date).FirstOrDefault();
			invoice.inv_start_date = firstLine == null ? string.Empty : firstLine.Date.ToString("yyyy-MM-dd");

			var lastLine = InvoiceData.LineItems.OrderByDescending(x => x.Date).FirstOrDefault();
			invoice.inv_end_date = lastLine == null ? string.Empty : lastLine.Date.ToString("yyyy-MM-dd");

			invoice.inv_desc = GetInvoiceValueBySettingKey("INVOICE_DESCRIPTION");
			invoice.inv_currency = GetInvoiceValueBySettingKey("INVOICE_CURRENCY");
			// The matter must be built before inv_total_net_due, which copies the matter's
			// matter_total_due.
			invoice.matter = GetClientInvoiceMatter(client, firm);
			invoice.inv_generic_discount = InvoiceData.DiscountAmount.ToFixed(4);
		    invoice.inv_total_net_due = invoice.matter.matter_total_due;
			return invoice;
		}

		private ledesxmlClientInvoiceMatter GetClientInvoiceMatter(ledesxmlClient client, ledesxmlFirm firm)
		{
			// lf_contact_id uses GetDataValueBySettingKey for MATTER_ATTORNEY, while the managing
			// contact name below uses GetInvoiceValueBySettingKey for the same key.
			// matter_billing_type is fixed to TM regardless of MATTER_BILLING_TYPE.
			// matter_final_bill is Y only for the exact string "True", otherwise N.
			var matter = new ledesxmlClientInvoiceMatter()
			{
				cl_matter_id = client.cl_id,
				lf_matter_id = GetInvoiceValueBySettingKey("MATTER_NUMBER"),
				matter_name = GetInvoiceValueBySettingKey("MATTER_NAME"),
				matter_desc = GetInvoiceValueBySettingKey("MATTER_DESCRIPTION"),
				lf_contact_id = GetDataValueBySettingKey("MATTER_ATTORNEY"),
				lf_contact_phone = GetInvoiceValueBySettingKey("MATTER_ATTORNEY_PHONE"),
				lf_contact_email = GetInvoiceValueBySettingKey("MATTER_ATTORNEY_EMAIL"),
				cl_matter_var_1 = GetInvoiceValueBySettingKey("CLIENT_MATTER_VARIABLE_1"),
				cl_matter_var_2 = GetInvoiceValueBySettingKey("CLIENT_MATTER_VARIABLE_2"),
				cl_contact_email = GetInvoiceValueBySettingKey("CLIENT_EMAIL"),
				cl_contact_fname = GetInvoiceValueBySettingKey("CLIENT_CONTACT_FNAME"),
				cl_contact_lname = GetInvoiceValueBySettingKey("CLIENT_CONTACT_LNAME"),
				cl_contact_phone = GetInvoiceValueBySettingKey("CLIENT_CONTACT_PHONE"),
				eft_agreement_number = GetInvoiceValueBySettingKey("EFT_AGREEMENT_NUMBER"),
				matter_billing_type = "TM",
				matter_final_bill = GetInvoiceValueBySettingKey("INVOICE_FINAL_BILL") == "True" ? "Y" : "N",
                matter_perc_shar_fees = 1.00m,
                matter_perc_shar_exp = 1.00m,
                tksum = GetClientInvoiceMatterTksum().ToArray(),
				fee = GetClientInvoiceMatterFee().ToArray(),
				expense = GetClientInvoiceMatterExpense().ToArray(),
			};
			// The last space-separated word becomes the last name and the rest, trimmed, the first
			// name. "Mary Ann Smith" gives "Smith" and "Mary Ann", while a single word such as
			// "Cher" fills both. An empty setting leaves both null, which VerifyMatterInformation
			// reports as two errors.
			var managerName = GetInvoiceValueBySettingKey("MATTER_ATTORNEY");
			if (!string.IsNullOrEmpty(managerName))
			{
				var nameSplit = managerName.Split(' ');
				if (nameSplit.Length > 1)
				{
					matter.lf_managing_contact_lname = nameSplit.Last();
					matter.lf_managing_contact_fname = managerName.Replace(matter.lf_managing_contact_lname, string.Empty).Trim();
				}
				else
				{
					matter.lf_managing_contact_fname = matter.lf_managing_contact_lname = managerName;
				}
			}

            // With no fees and no percentage discount, the invoice-level Tax and DiscountAmount
            // are charged entirely against expenses. In every other case, expense tax is the sum
            // of the per-expense tax_on_charge and the expense adjustment is zero.
            matter.matter_total_detail_exp = (matter.expense.Sum(x => x.total_amount)).ToFixed(4);
            if (!matter.fee.Any() && InvoiceData.DiscountRate == 0)
            {
                matter.matter_tax_on_exp = InvoiceData.Tax;
                matter.matter_adj_on_exp = InvoiceData.DiscountAmount.ToFixed(4);
            }
            else
            {
                matter.matter_tax_on_exp = (matter.expense.Sum(x => x.tax_on_charge)).ToFixed(4);
                matter.matter_adj_on_exp = 0.0000m;
            }           
            
			matter.matter_total_detail_fees = (matter.fee.Sum(x => x.total_amount)).ToFixed(4);
			if (matter.fee.Any())
			{
				// With a percentage discount or no flat discount, fee tax is the sum of the
				// per-fee tax. With a flat discount, fees carry no per-line tax, so fee tax is
				// whatever invoice Tax remains after expense tax. For example, Tax 48 with expense
				// tax 0 gives 48.
				matter.matter_tax_on_fees = InvoiceData.DiscountRate > 0 || InvoiceData.DiscountAmount == 0
					? (matter.fee.Sum(x => x.tax_on_charge)).ToFixed(4)
					: InvoiceData.Tax - matter.matter_tax_on_exp;
				// A percentage discount sums the per-fee discount_amount. A flat discount assigns
				// the whole invoice DiscountAmount to fees.
				matter.matter_adj_on_fees = InvoiceData.DiscountRate > 0
					? (matter.fee.Sum(x => x.discount_amount)).ToFixed(4)
					: InvoiceData.DiscountAmount.ToFixed(4);
			}
			else
			{
				matter.matter_tax_on_fees = 0.0000m;
				matter.matter_adj_on_fees = 0.0000m;
			}

		    // Net amounts add tax to detail totals. Detail fees are already net of any percentage
		    // discount, because each fee's total_amount subtracts its discount_amount.
		    matter.matter_net_fees = (matter.matter_total_detail_fees + matter.matter_tax_on_fees).ToFixed(4);
		    matter.matter_net_exp = (matter.matter_total_detail_exp + matter.matter_tax_on_exp).ToFixed(4);
            // A percentage discount is already inside the fee totals, so it is not subtracted
            // again. Example with a flat discount: fee 1000, fee tax 48, expense 200,
            // DiscountAmount 50. Net fees are 1048 and net expenses 200, so the total due is 1048
            // + 200 - 50 - 0 = 1198.
            matter.matter_total_due = InvoiceData.DiscountRate > 0
		        ? (matter.matter_net_exp + matter.matter_net_fees).ToFixed(4)
		        : (matter.matter_net_exp + matter.matter_net_fees - matter.matter_adj_on_fees - matter.matter_adj_on_exp).ToFixed(4);

            return matter;
		}

		/// <summary>
		/// Summarizes time lines per timekeeper and rate. Only lines whose ClassName is "time" in
		/// any casing are counted.
		/// </summary>
		private List<ledesxmlClientInvoiceMatterTksum> GetClientInvoiceMatterTksum()
		{
			var list = new List<ledesxmlClientInvoiceMatterTksum>();
			if (!InvoiceData.LineItems.Any())
			{
				return list;
			}
			foreach (var item in InvoiceData.LineItems.Where(x => x.ClassName.ToLower() == "time"))
			{
                // A line with a non-empty VendorId has its timekeeper id, names and level blanked,
                // so it cannot merge with a real timekeeper's row. Rate, hours and cost are still
                // copied.
                var isVendor = item.VendorId != Guid.Empty;
				var tkSum = new ledesxmlClientInvoiceMatterTksum
				{
					tk_id = isVendor ? string.Empty : item.LedesTimeKeeperId,
					tk_fname = isVendor ? string.Empty : item.TimekeeperFirstName,
					tk_lname = isVendor ? string.Empty : item.TimekeeperLastName,
					tk_level = isVendor ? string.Empty : item.TimekeeperLevel,
                    tk_rate = item.Price.ToFixed(4),
					tk_hours = item.Quantity.ToFixed(2),
					tk_cost = item.Total.ToFixed(4),
				};
				// When both names are blank, they are filled from Username using the same
				// last-word split as the managing contact. The id stays blank, so
				// VerifyTkSumInformation then reports a missing tk_id for such a row.
				if (string.IsNullOrEmpty(tkSum.tk_fname) && string.IsNullOrEmpty(tkSum.tk_lname) && !string.IsNullOrEmpty(item.Username))
				{
					var nameSplit = item.Username.Split(' ');
					if (nameSplit.Length > 1)
					{
						tkSum.tk_lname = nameSplit.Last();
						tkSum.tk_fname = item.Username.Replace(tkSum.tk_lname, string.Empty).Trim();
					}
					else
					{
						tkSum.tk_fname = tkSum.tk_lname = item.Username;
					}
				}

				// Rows merge when id, last name, first name and rate all match, and hours and cost
				// are summed. Two lines of 1.5 and 2 hours at rate 200 for one timekeeper become
				// one row of 3.5 hours and cost 700. The same person at a different rate gets a
				// separate row.
				var row = list.FirstOrDefault(x => x.tk_id == tkSum.tk_id && x.tk_lname == tkSum.tk_lname && x.tk_fname == tkSum.tk_fname && x.tk_rate == tkSum.tk_rate);
				if (row != null)
				{
					row.tk_cost += tkSum.tk_cost;
					row.tk_hours += tkSum.tk_hours;
				}
				else
				{
					list.Add(tkSum);
				}
			}
			return list;
		}

		/// <summary>
		/// Emits one fee per time line, with no grouping. DiscountRate is treated as a fraction, so
		/// 0.1 means ten percent and discount_percent shows 0.1000.
		/// </summary>
		private List<ledesxmlClientInvoiceMatterFee> GetClientInvoiceMatterFee()
		{
		    var list = new List<ledesxmlClientInvoiceMatterFee>();
            var data = InvoiceData.LineItems.Where(x => x.ClassName.ToLower() == "time").ToList();
		    if (!data.Any())
		    {
		        return list;
		    }

		    // This check spans every line item, expenses included. One non-taxable expense is
		    // enough to switch all taxable fees to taxing their pre-discount amount.
		    var isSomeChargeNonTaxable = InvoiceData.LineItems.Any(x => !x.IsTaxable);
			foreach (var item in data)
			{
				var fee = new ledesxmlClientInvoiceMatterFee
				{
					charge_date = item.Date.ToString("yyyyMMdd"),
					tk_id = item.LedesTimeKeeperId,
					charge_desc = item.Description,
					acca_task = item.ProductName,
                    acca_activity = item.SecondaryCodeName,
					cl_code_1 = item.LocationName,
					cl_code_2 = string.Empty,
					charge_type = item.IsFlatRate ? "F" : "U",
                    units = item.Quantity.ToFixed(2),
					rate = item.Price.ToFixed(4),
                    base_amount = item.Total.ToFixed(4),
					discount_type = InvoiceData.DiscountRate > 0 ? "Percent" : "Flat",
                    discount_amount = InvoiceData.DiscountRate > 0 ? (item.Total * InvoiceData.DiscountRate).ToFixed(4): 0.0000m,
					discount_percent = InvoiceData.DiscountRate.ToFixed(4),
					tax_rate = 0.0000m,
					tax_on_charge = 0.0000m,
				};
				// total_amount is the base minus the percentage discount. Under a flat discount,
				// discount_amount is 0, so total equals base and the flat amount is applied only
				// at matter level.
				fee.total_amount = fee.base_amount - fee.discount_amount;
				if (item.IsTaxable)
				{
					fee.tax_rate = InvoiceData.TaxRate.ToFixed(4);
					// Per-fee tax is computed only with a percentage discount or no flat discount.
					// Example: Total 1000, DiscountRate 0.1, TaxRate 0.05 gives total 900. Tax is
					// 900 × 0.05 = 45 when all lines are taxable, or 1000 × 0.05 = 50 when some
					// line is not. Under a flat discount, tax_rate is set but tax_on_charge stays
					// 0.
					if (InvoiceData.DiscountRate > 0 || InvoiceData.DiscountAmount == 0)
					{
                        var taxableAmount = isSomeChargeNonTaxable ? fee.base_amount : fee.total_amount;
                        fee.tax_on_charge = (taxableAmount * fee.tax_rate).ToFixed(4);
					}
				}

				list.Add(fee);
			}
			return list;

		}

		/// <summary>
		/// Every non-time line becomes one expense. Expenses are never discounted per line:
		/// discount_amount is 0 and total_amount equals Total. Tax applies to the full Total when
		/// taxable, e.g. 200 × 0.05 = 10.
		/// </summary>
		private List<ledesxmlClientInvoiceMatterExpense> GetClientInvoiceMatterExpense()
		{
			var list = new List<ledesxmlClientInvoiceMatterExpense>();
			var data = InvoiceData.LineItems.Where(x => x.ClassName.ToLower() != "time").ToList();
			if (!data.Any())
			{
				return list;
			}

			foreach (var item in data)
			{
				var expense = new ledesxmlClientInvoiceMatterExpense()
				{
					charge_date = item.Date.ToString("yyyyMMdd"),
					tk_id = item.LedesTimeKeeperId,
					charge_desc = item.Description,
                    acca_task = item.ProductName,
					acca_expense = item.SecondaryCodeName,
					cl_code_1 = item.LocationName,
					cl_code_2 = string.Empty,
					charge_type = item.IsFlatRate ? "F" : "U",
					units = item.Quantity.ToFixed(2),
					rate = item.Price.ToFixed(4),
					base_amount = item.Total.ToFixed(4),
					discount_type = InvoiceData.DiscountRate > 0 ? "Percent" : "Flat",
					discount_amount = 0.0000m,
					discount_percent = InvoiceData.DiscountRate.ToFixed(4),
					total_amount = item.Total.ToFixed(4),
					tax_rate = item.IsTaxable ? InvoiceData.TaxRate.ToFixed(4) : 0.0000m,
					tax_on_charge = item.IsTaxable ? (item.Total * InvoiceData.TaxRate).ToFixed(4) : 0.0000m,
				};
				list.Add(expense);
			}
			return list;
		}

		/// <summary>
		/// Walks the built tree in the same shape GenerateEBill produced it. Firm errors are tagged
		/// with whatever InvoiceData is current at entry, which on the multi-invoice path is the
		/// last invoice with line items.
		/// </summary>
		private void VerifyData(EBillResult result, ledesxml ledes2000)
		{
			VerifyFirmInformation(result, ledes2000.firm);
			if (ledes2000.client.Length > 1)
			{
				// This uses the same line-item filter as GenerateEBill, so invoices[i] matches
				// client[i]. Reassigning InvoiceData makes each client's errors carry that
				// invoice's id and name.
				var invoices = MultiInvoiceData.Where(x => !NorleNiaBase.CollectionIsNullOrEmpty(x.LineItems)).ToList();
				for (var i = 0; i < ledes2000.client.Length; i++)
				{
					InvoiceData = invoices[i];
					VerifyClientInformation(result, ledes2000.client[i]);
				}
			}
			else
			{
				// This branch covers exactly one client and also zero clients. With none,
				// FirstOrDefault yields null and a single "Client information" error is added.
				VerifyClientInformation(result, ledes2000.client.FirstOrDefault());
			}
		}

		/// <summary>
		/// Checks only tax id, name, first address line, city, phone, source_app and app_version.
		/// address_2, state, postal code, lf_id and the billing contact are not checked.
		/// </summary>
		private void VerifyFirmInformation(EBillResult result, ledesxmlFirm firm)
		{
			if (firm == null)
			{
				result.Errors.Add(
					EBillValidationType.Required.ToError(-1, -1, "Firm information", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Firm information"));
			}
			else
			{
				if (String.IsNullOrEmpty(firm.lf_tax_id))
				{
					result.Errors.Add(
						EBillValidationType.Required.ToError(-1, -1, "lf_tax_id", InvoiceData.InvoiceId, InvoiceData.InvoiceName,
							"Lawfirm tax id"));
				}
				if (String.IsNullOrEmpty(firm.lf_name))
				{
					result.Errors.Add(
						EBillValidationType.Required.ToError(-1, -1, "lf_name", InvoiceData.InvoiceId, InvoiceData.InvoiceName,
							"Lawfirm name"));
				}
				if (String.IsNullOrEmpty(firm.lf_address.address_info.address_1))
				{
					result.Errors.Add(
						EBillValidationType.Required.ToError(-1, -1, "firm_address_address_1", InvoiceData.InvoiceId,
							InvoiceData.InvoiceName, "Lawfirm address"));
				}
				if (String.IsNullOrEmpty(firm.lf_address.address_info.city))
				{
					result.Errors.Add(
						EBillValidationType.Required.ToError(-1, -1, "firm_address_city", InvoiceData.InvoiceId, InvoiceData.InvoiceName,
							"Lawfirm city"));
				}

				if (String.IsNullOrEmpty(firm.lf_address.address_info.phone))
				{
					result.Errors.Add(
						EBillValidationType.Required.ToError(-1, -1, "firm_address_phone", InvoiceData.InvoiceId, InvoiceData.InvoiceName,
							"Lawfirm phone"));
				}

				if (String.IsNullOrEmpty(firm.source_app))
				{
					result.Errors.Add(
						EBillValidationType.Required.ToError(-1, -1, "source_app", InvoiceData.InvoiceId, InvoiceData.InvoiceName,
							"Source app"));
				}
				if (String.IsNullOrEmpty(firm.app_version))
				{
					result.Errors.Add(
						EBillValidationType.Required.ToError(-1, -1, "app_version", InvoiceData.InvoiceId, InvoiceData.InvoiceName,
							"App versio"));
				}
			}
		}

		private void VerifyClientInformation(EBillResult result, ledesxmlClient client)
		{
			if (client == null)
			{
				result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "Client information", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Client information"));
			}
			else
			{
				if (String.IsNullOrEmpty(client.cl_name))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "cl_name", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Client name"));
				}
				if (String.IsNullOrEmpty(client.cl_address.address_info.address_1))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "client_address_1", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Client address"));
				}
				if (String.IsNullOrEmpty(client.cl_address.address_info.city))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "client_address_city", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Client city"));
				}
				if (String.IsNullOrEmpty(client.cl_address.address_info.phone))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "client_address_phone", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Client phone"));
				}
				VerifyInvoiceInformation(result, client.invoice);
			}
		}

		/// <summary>
		/// Start and end dates come from line item dates, so they are empty only when the invoice
		/// had no lines. The invoice id and date depend on setting values.
		/// </summary>
		private void VerifyInvoiceInformation(EBillResult result, ledesxmlClientInvoice invoice)
		{
			if (String.IsNullOrEmpty(invoice.inv_id))
			{
				result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "inv_id", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Invoice id"));
			}
			if (String.IsNullOrEmpty(invoice.inv_date))
			{
				result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "inv_date", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Invoice date"));
			}
			if (String.IsNullOrEmpty(invoice.inv_start_date))
			{
				result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "inv_start_date", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Invoice start date"));
			}
			if (String.IsNullOrEmpty(invoice.inv_end_date))
			{
				result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "inv_end_date", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Invoice end date"));
			}
			VerifyMatterInformation(result, invoice.matter);
		}

		/// <summary>
		/// Requires matter number, name, both managing contact names and both client contact names,
		/// then checks each fee, expense and timekeeper row.
		/// </summary>
		private void VerifyMatterInformation(EBillResult result, ledesxmlClientInvoiceMatter matter)
		{
			if (String.IsNullOrEmpty(matter.lf_matter_id))
			{
				result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "lf_matter_id", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Law firm Id"));
			}
			if (String.IsNullOrEmpty(matter.matter_name))
			{
				result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "matter_name", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Matter name"));
			}
			if (String.IsNullOrEmpty(matter.lf_managing_contact_lname))
			{
				result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "lf_managing_contact_lname", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Manager contact last name"));
			}
			if (String.IsNullOrEmpty(matter.lf_managing_contact_fname))
			{
				result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "lf_managing_contact_fname", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Manager contact first name"));
			}
			if (String.IsNullOrEmpty(matter.cl_contact_lname))
			{
				result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "cl_contact_lname", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Client contact last name"));
			}

			if (String.IsNullOrEmpty(matter.cl_contact_fname))
			{
				result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "cl_contact_fname", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Client contact first name"));
			}
			if (String.IsNullOrEmpty(matter.matter_final_bill))
			{
				result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "matter_final_bill", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Matter final bill"));
			}
			VerifyFeeInformation(result, matter.fee.ToList());
			VerifyExpenseInformation(result, matter.expense.ToList());
			VerifyTkSumInformation(result, matter.tksum.ToList());
		}

		/// <summary>
		/// Each fee must have a charge date, description and charge type; errors accumulate per
		/// row, so two bad fees give two errors of each kind.
		/// </summary>
		private void VerifyFeeInformation(EBillResult result, List<ledesxmlClientInvoiceMatterFee> fees)
		{
			foreach (var value in fees)
			{
				if (String.IsNullOrEmpty(value.charge_date))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "charge_date", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Fee charge date"));
				}

				if (String.IsNullOrEmpty(value.charge_desc))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "charge_desc", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Fee description"));
				}
				if (String.IsNullOrEmpty(value.charge_type))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "charge_type", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Fee charge type"));
				}
			}
		}

		/// <summary>
		/// Applies the same three per-row checks to expenses with the same error keys and labels as
		/// fees.
		/// </summary>
		private void VerifyExpenseInformation(EBillResult result, List<ledesxmlClientInvoiceMatterExpense> expenses)
		{
			foreach (var expense in expenses)
			{
				if (String.IsNullOrEmpty(expense.charge_date))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "charge_date", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Fee charge date"));
				}

				if (String.IsNullOrEmpty(expense.charge_desc))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "charge_desc", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Fee description"));
				}
				if (String.IsNullOrEmpty(expense.charge_type))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "charge_type", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Fee charge type"));
				}
			}
		}

		/// <summary>
		/// Identity fields are checked in pairs: an id without names, or names without an id, is an
		/// error. A row with neither, such as a vendor line with no Username, passes. tk_level is
		/// required only when tk_id is present.
		/// </summary>
		private void VerifyTkSumInformation(EBillResult result, List<ledesxmlClientInvoiceMatterTksum> tkSums)
		{
			foreach (var tkSum in tkSums)
			{
				if (String.IsNullOrEmpty(tkSum.tk_id) && !String.IsNullOrEmpty(tkSum.tk_lname))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "tk_id", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Timekeeper ID"));
				}

				if (String.IsNullOrEmpty(tkSum.tk_lname) && !String.IsNullOrEmpty(tkSum.tk_id))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "tk_lname", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Timekeeper Last name"));
				}
				if (String.IsNullOrEmpty(tkSum.tk_fname) && !String.IsNullOrEmpty(tkSum.tk_id))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "tk_fname", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Timekeeper Firt name"));
				}
				if (String.IsNullOrEmpty(tkSum.tk_level) && !String.IsNullOrEmpty(tkSum.tk_id))
				{
					result.Errors.Add(EBillValidationType.Required.ToError(-1, -1, "tk_level", InvoiceData.InvoiceId, InvoiceData.InvoiceName, "Timekeeper level"));
				}
			}
		}

		#endregion Methods
	}
}
