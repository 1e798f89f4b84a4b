/*
 * Builds a LEDES 1998B invoice export: pipe-separated text where every record ends in "[]", with a
 * version line, then a header line, then one data row per line item. The constructor registers the
 * column definitions in a fixed order, and GenerateEBill writes the version and header lines
 * before handing each invoice to GenerateLedesFromInvoice. That method emits the item rows, an
 * optional discount row and an optional tax row, each through PrintLedesColumnsForLineItem, which
 * resolves, validates and appends every column. The EBillResult and the StringBuilder are threaded
 * through by ref, and the value lambdas read the current InvoiceData when they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using MesaUtilities;
using MesaUtilities.CBRParameters;
using MesaUtilities.InvoiceModels;

using static MesaUtilities.NorleNiaBase;

namespace Domain.GalreTec
{
    /// <summary>
    /// Supplies the LEDES 1998B column set and file layout on top of the shared EbillProcessor
    /// pipeline.
    /// </summary>
    public class Ledes1998BProcessor : EbillProcessor
    {
        #region Fields
        /// <summary>
        /// In this class it is read only when IsAddZip is set, to fetch the law firm post code for
        /// each row.
        /// </summary>
        private ICBRequestManager _requestManager;
        #endregion

        #region Properties
        /// <summary>
        /// Written on its own as the first record, followed by "[]"; it is protected so derived
        /// processors can swap in another version tag.
        /// </summary>
        protected string LedesVersionId { get; set; }
        /// <summary>
        /// When set, a sales tax row with expense code E123 is appended to each invoice that has
        /// non-zero tax; this takes precedence over E124 if both flags are set.
        /// </summary>
        protected bool IsAddTaxLineE123 { get; set; }
        /// <summary>
        /// When set without IsAddTaxLineE123, the tax row uses expense code E124 and the
        /// description "Sales Tax on Fees".
        /// </summary>
        protected bool IsAddTaxLineE124 { get; set; }
        /// <summary>
        /// When set, the configured post code is appended to LAW_FIRM_ID as "id-postcode" in the
        /// file text.
        /// </summary>
        protected bool IsAddZip { get; set; }
        /// <summary>
        /// Returns the same list instance, so definitions that derived classes add to
        /// KeysAndDefaults are reported here too.
        /// </summary>
        protected override IEnumerable<EBillSettingsValueView> AllKeys { get { return KeysAndDefaults; } }
        /// <summary>
        /// The order of this list is the column order of every data row and the column index used
        /// in validation errors. Lambdas take (line item, line number, discount flag, resolved base
        /// value), and entries without a lambda rely on their ObjectType to resolve a value from
        /// the invoice or the line.
        /// </summary>
        protected List<EBillSettingsValueView> KeysAndDefaults { get; } = new List<EBillSettingsValueView>();
        #endregion

        /// <summary>
        /// The three flags default to false, so a plain instance writes neither a tax row nor a
        /// post code suffix.
        /// </summary>
        public Ledes1998BProcessor(ICBRequestManager requestManager, bool isAddTaxLineE123 = false, bool isAddTaxLineE124 = false, bool isAddZip = false) : base(requestManager)
        {
            _requestManager = requestManager;
            // Set before the defaults are added so the version line is fixed for the default
            // processor.
            LedesVersionId = "LEDES1998B";

            //Default LEDES1998B fields
            KeysAndDefaults.AddRange(
            new[]
            {
                new EBillSettingsValueView((LineItemModel x, int y, bool z, string _) => InvoiceData.IssueDate)
                {
                    // The lambda reads InvoiceData at call time, not at construction, so it
                    // follows the invoice currently being exported in the multi-invoice loop.
                    Key = "INVOICE_DATE",
                    FriendlyName = "Invoice Date",
                    IsRequired = true,
                    DataType = "DateTime",
                    ToolTip = "The invoice date"
                },
                 new EBillSettingsValueView
                 {
                    Key = "INVOICE_NUMBER",
                    FriendlyName = "Invoice Number",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Invoice,
                    IsRequired  = true,
                    ToolTip = "The alphanumeric, law firm assigned invoice number or code"
                },
                new EBillSettingsValueView
                {
                    Key = "CLIENT_ID",
                    FriendlyName = "Client ID",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Invoice,
                    IsRequired = true,
                    ToolTip = "The law firm assigned client code"
                },
                new EBillSettingsValueView
                {
                    Key = "LAW_FIRM_MATTER_ID",
                    FriendlyName = "Law Firm Matter ID",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Invoice,
                    IsRequired = true,
                    ToolTip = "The law firm assigned matter code"
                },
                new EBillSettingsValueView((LineItemModel _, int _2, bool isDiscountLine, string _5) =>
                {
                	// Both branches return the invoice total, so discount rows carry the same
                	// value as ordinary rows.
                	if (isDiscountLine)
                	{
                        return InvoiceData.InvoiceTotal.ToString();
                    }

                    return InvoiceData.InvoiceTotal.ToString();
                })
                {
                    Key = "INVOICE_TOTAL",
                    FriendlyName = "Invoice Total",
                    IsRequired = true,
                    DataType = "Decimal",
                    ToolTip = "The sum of all LINE_ITEM_TOTAL values in this invoice"
                },
                new EBillSettingsValueView
                {
                    Key = "BILLING_START_DATE",
                    FriendlyName = "Billing Start Date",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Invoice,
                    IsRequired = true,
                    DataType = "DateTime",
                    ToolTip = "The starting date for the billing period"
                },
                new EBillSettingsValueView
                {
                    Key = "BILLING_END_DATE",
                    FriendlyName = "Billing End Date",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Invoice,
                    IsRequired = true,
                    DataType = "DateTime",
                    ToolTip = "The ending date for the billing period"
                },
                new EBillSettingsValueView
                {
                    Key = "INVOICE_DESCRIPTION",
                    FriendlyName = "Invoice Description",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Invoice,
                    ToolTip = "A descriptive summary of work performed which is charged on this invoice during the applicable billing period"
                },
                new EBillSettingsValueView((x, lineItemNumber, _, _2) =>
                {
                    //Enumerate from 1
                    return lineItemNumber.ToString("F0");
                })
                {
                    // The lambda formats the running row number with "F0", so row 7 is written as
                    // "7"; the counter is shared by item, discount and tax rows of one invoice.
                    Key = "LINE_ITEM_NUMBER",
                    FriendlyName = "Line Item Number",
                    IsRequired = true,
                    ToolTip = "The sequence number of this line item. This number must be unique for each line item in an invoice."
                },
                new EBillSettingsValueView((lineItemModel, _, isDiscountLine, _2) =>
                {
                	// Discount rows are always typed "IF"; other rows are "E" when Class is 2 and
                	// "F" for any other Class value, including classes other than 1.
                	if (isDiscountLine)
                	{
                        //Invoice level adjustment on fees
                        return "IF";
                    }
                	return lineItemModel.Class == 2 ? "E" : "F";
                })
                {
                    Key = "EXP/FEE/INV_ADJ_TYPE",
                    FriendlyName = "Line Item Type",
                    IsRequired = true,
                    ToolTip = "An identifier indicating whether the line item is an expense ('E'), a fee ('F'), an invoice-level adjustment on fees ('IF'), or an invoice-level adjustment on expenses ('IE').  This is normally auto generated and we recommend you NOT customize a field for this to pull from."
                },
                new EBillSettingsValueView((lineItemModel, _, isDiscountLine, _2) =>
                {
                	// Discount rows leave the unit count empty; this is why the required check is
                	// skipped for them.
                	if (isDiscountLine)
                	{
                		return "";
                    }

                	return lineItemModel.Quantity.ToString();
                })
                {
                    // Task and activity codes below pass through only for Class 1 items, and the
                    // expense code only for Class 2 items; LINE_ITEM_TOTAL uses the resolved value
                    // if non-empty, otherwise the item's Total.
                    Key = "LINE_ITEM_NUMBER_OF_UNITS",
                    FriendlyName = "Line Item Hours/Quantity",
                    IsRequired = true,
                    DataType = "Decimal",
                    ToolTip = "The number of units billed on this line item. For fee items, this is the number of hours being billed. For expense items, this is the number of items being expensed."
                },
                new EBillSettingsValueView((lineItemModel, _, _2, _3) => lineItemModel.Adjustment.ToString())
                {
                    Key = "LINE_ITEM_ADJUSTMENT_AMOUNT",
                    FriendlyName = "Line Item Adjustment Amount",
                    DataType = "Decimal",
                    ToolTip = "The numerical value of any adjustment applied to this line item. A positive value indicates a premium, a negative value indicates a discount."
                },
                new EBillSettingsValueView((lineItemModel, _, _2, baseValue) => string.IsNullOrEmpty(baseValue) ? lineItemModel.Total.ToString() : baseValue)
                {
                    Key = "LINE_ITEM_TOTAL",
                    FriendlyName = "Line Item Total",
                    IsRequired = true,
                    DataType = "Decimal",
                    ToolTip = "The numerical value of this line item."
                },
                new EBillSettingsValueView((lineItemModel, _, _2, _3) => lineItemModel.Date.ToString())
                {
                    Key = "LINE_ITEM_DATE",
                    FriendlyName = "Line Item Date",
                    IsRequired = true,
                    DataType = "DateTime",
                    ToolTip = "The date the fees/expenses were incurred. Typically, this date is between the BILLING_START_DATE and the BILLING_END_DATE."
                },
                new EBillSettingsValueView((lineItemModel, _, _2, baseValue) => lineItemModel.Class == 1 ? baseValue : "")
                {
                    Key = "LINE_ITEM_TASK_CODE",
                    FriendlyName = "Line Item Task Code",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Line,
                    ToolTip = "The task code (e.g., using the UTBMS code set) for this line item."
                },
                new EBillSettingsValueView((lineItemModel, _, _2, baseValue) => lineItemModel.Class == 2 ? baseValue : "")
                {
                    Key = "LINE_ITEM_EXPENSE_CODE",
                    FriendlyName = "Line Item Expense Code",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Line,
                    ToolTip = "The expense code (e.g., using the UTBMS code set) for this expense line item."
                },
                new EBillSettingsValueView((lineItemModel, _, _2, baseValue) => lineItemModel.Class == 1 ? baseValue : "")
                {
                    Key = "LINE_ITEM_ACTIVITY_CODE",
                    FriendlyName = "Line Item Activity Code",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Line,
                    ToolTip = "The activity code (e.g., using the UTBMS code set) for this fee line item."
                },
                new EBillSettingsValueView
                {
                    Key = "TIMEKEEPER_ID",
                    FriendlyName = "Timekeeper ID",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Line,
                    ToolTip = "A unique identifier for the timekeeper for this line entry. Typically, the identifier used here is the primary key for a timekeeper used in a law firm’s financial system (e.g., an employee number, initials, or anything else so long as it uniquely identifies a particular timekeeper)."
                },
                new EBillSettingsValueView((lineItemModel, _, _2, _3) => lineItemModel.Description)
                {
                    Key = "LINE_ITEM_DESCRIPTION",
                    FriendlyName = "Line Item Description",
                    ToolTip = "Free form description of this line item."
                },
                new EBillSettingsValueView
                {
                    Key = "LAW_FIRM_ID",
                    FriendlyName = "Law Firm ID",
                    IsRequired = true,
                    ToolTip = "An identifier uniquely identifying the sending law firm. The law firm's Federal Taxpayer ID must be used if the law firm has one."
                },
                new EBillSettingsValueView((lineItemModel, _, isDiscountLine, _2) =>
                {
                    // As with the unit count, discount rows write no unit cost; other rows write
                    // the item's Price.
                    if (isDiscountLine)
                    {
                        return "";
                    }
                    return lineItemModel.Price.ToString();
                })
                {
                    Key = "LINE_ITEM_UNIT_COST",
                    FriendlyName = "Line Item Unit Cost",
                    DataType = "Decimal",
                    ToolTip = "The standard (i.e., undiscounted) unit cost of the line item. For fees, this would be the hourly rate. For expenses, this would be the cost per unit."
                },
                new EBillSettingsValueView
                {
                    Key = "TIMEKEEPER_NAME",
                    FriendlyName = "Timekeeper Name",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Line,
                    ToolTip = "The name of a timekeeper. Names must be entered Last name first, then a comma, followed by First name."
                },
                new EBillSettingsValueView
                {
                    Key = "TIMEKEEPER_CLASSIFICATION",
                    FriendlyName = "Timekeeper Classification",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Line,
                    ToolTip = "The staff classification of a timekeeper. A full list of the codes to use can be found in the LEDES Revised Timekeeper Classifications Reference Document available on LEDES.org."
                },
                new EBillSettingsValueView
                {
                    Key = "CLIENT_MATTER_ID",
                    FriendlyName = "Client Matter ID",
                    ObjectType = (int)ControlTypeObjectTypeFieldEnum.Invoice,
                    ToolTip = "The client assigned matter code."
                }
            });

            // Assigned after the defaults are registered; nothing in the constructor reads these
            // flags.
            IsAddTaxLineE123 = isAddTaxLineE123;
            IsAddTaxLineE124 = isAddTaxLineE124;
            IsAddZip = isAddZip;
        }

        /// <summary>
        /// Matching is case-insensitive, so "DateTime" and "datetime" both map to the year, month
        /// and day digits with no separators.
        /// </summary>
        protected override string GetDefaultFormat(string dataType)
        {
            // A null or empty data type yields an empty format rather than falling through to the
            // switch.
            if (string.IsNullOrEmpty(dataType))
            {
                return string.Empty;
            }

            switch (dataType.ToLower())
            {
                case "datetime":
                    return "yyyyMMdd";

                // "0.00##" keeps at least two and at most four decimals: 12.5 becomes "12.50" and
                // 3.14159 becomes "3.1416".
                case "decimal":
                    return "0.00##";

                // Any other data type, such as text, gets no format.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Produces the whole file plus its validation result; FileData is filled only when the
        /// export is valid or validation is skipped.
        /// </summary>
        protected override EBillResult GenerateEBill()
        {
            // The law firm ID is checked up front and failure throws instead of adding a
            // validation error, so no partial file is produced.
            if (string.IsNullOrEmpty(SettingsModel.SettingsValues["LAW_FIRM_ID"].TextValue))
            {
                throw new Exception("Your Law Firm ID has not been configured.  This is required when exporting to a LEDES 1998B standard file.");
            }

            EBillResult validationResult = new EBillResult();
            StringBuilder output = new StringBuilder();

            //Extra header
            output.AppendLine(LedesVersionId + "[]");

            //Header
            int columnOutputter = 0;
            // The header lists each setting's DisplayedKey in the settings collection's own order,
            // with "|" before every column after the first.
            foreach (EBillSettingsValueView ebsv in SettingsModel.SettingsValues.Values)
            {
                if (columnOutputter > 0)
                {
                    output.Append("|");
                }

                output.Append(ebsv.DisplayedKey);
                columnOutputter++;
            }
            // Ends the header record with "[]", the same terminator used for every data row.
            output.AppendLine("[]");

            // A single invoice is used only when it has line items; otherwise the multi-invoice
            // list is used, and invoices without line items are skipped entirely, including their
            // discount and tax rows.
            if (InvoiceData != null && !CollectionIsNullOrEmpty(InvoiceData.LineItems))
            {
                GenerateLedesFromInvoice(ref validationResult, ref output);
            }
            else if (MultiInvoiceData != null)
            {
                foreach (InvoiceModel invoiceModel in MultiInvoiceData)
                {
                    if (!CollectionIsNullOrEmpty(invoiceModel.LineItems))
                    {
                        // Row generation and the value lambdas read InvoiceData, so it is
                        // reassigned before each invoice; after the loop it holds the last invoice
                        // exported.
                        InvoiceData = invoiceModel;
                        GenerateLedesFromInvoice(ref validationResult, ref output);
                    }
                }
            }

            //Filter out all but the needed validation types
            IEnumerable<short> distinctErrorTypes = validationResult.Errors.Select(e => e.ErrorTypeId).Distinct();
            // Keeps only the validation types that occur among the errors, in the order of
            // EBillValidationType.ValidationTypes rather than the order the errors arose.
            validationResult.DistinctErrors = EBillValidationType.ValidationTypes.Where(ve => distinctErrorTypes.Contains(ve.TypeId)).ToList();

            // When validation fails and is not skipped, FileData is not assigned and the caller
            // receives only the errors.
            if (validationResult.IsValid || SkipValidation)
            {
                validationResult.FileData = output.ToString();
            }

            return validationResult;
        }

        /// <summary>
        /// Writes every row for the current InvoiceData: items first, then a discount row if any,
        /// then a tax row if configured, all numbered from one running counter.
        /// </summary>
        private void GenerateLedesFromInvoice(ref EBillResult validationResult, ref StringBuilder output)
        {
            //Lines
            int lineItemCnt = 1;
            // Rows are numbered from 1; with three items the discount row becomes 4 and the tax
            // row 5.
            foreach (var curLineItem in InvoiceData.LineItems)
            {
                PrintLedesColumnsForLineItem(curLineItem, lineItemCnt, ref validationResult, ref output);
                lineItemCnt++;
            }

            //Discount, if any, should be another line.
            if (InvoiceData.DiscountTotal > 0)
            {
                // The discount row is dated with the invoice's billing end date, parsed back from
                // its string form.
                string billingEndDate = GetInvoiceValueBySettingKey("BILLING_END_DATE");
                // A DiscountTotal of 50 gives a FlatRateAdjustment of -50, which CalculateTotal
                // then turns into the row total.
                var discount = new LineItemModel
                {
                    FlatRateAdjustment = -(InvoiceData.DiscountTotal), //The discount should be a negative amount here.
                    Description = "Discount",
                    Date = ParseDate(billingEndDate)
                };

                discount.Total = discount.CalculateTotal(); //calc total for validationy
                discount.VendorTotal = discount.CalculateVendorTotal(); //Calc the vendor total too.

                // Passing true makes the column lambdas write "IF" with empty units and unit cost,
                // and exempts the row from the required check.
                PrintLedesColumnsForLineItem(discount, lineItemCnt, ref validationResult, ref output, true); //For the discount, we need to set some flags specially.
                lineItemCnt++;
            }

            // The tax row reuses the line item with the latest Date for every column not
            // overridden, such as invoice date, line date and law firm ID.
            if (IsAddTaxLineE123 || IsAddTaxLineE124)
            {
                LineItemModel lastLineItem = InvoiceData
                    .LineItems
                    .OrderByDescending(x => x.Date)
                    .FirstOrDefault();

                // No tax row is written when the invoice has no line items or its tax is zero.
                if (lastLineItem != null && InvoiceData.Tax != 0)
                {
                    PrintLedesColumnsForLineItem(lastLineItem, lineItemCnt, ref validationResult, ref output, false, true);
                }
            }
        }

        /// <summary>
        /// Resolves each registered column for one row, validates it, records it in an export row
        /// model and appends it to the output, ending the record with "[]".
        /// </summary>
        private void PrintLedesColumnsForLineItem(
            LineItemModel curLineItem,
            int lineItemNum,
            ref EBillResult validationResult,
            ref StringBuilder output,
            bool isDiscountLine = false,
            bool isAddTaxLine = false)
        {
            HashSet<string> invoiceTableErrorCache = new HashSet<string>(); //Cache duplicate errors since we don't validate per line here.
            // RowIndex is zero-based, one less than the printed line number, and is the row index
            // reported in validation errors.
            EBillExportRow currentExportRow = new EBillExportRow { RowIndex = lineItemNum - 1 };

            for (int curKeyIndx = 0; curKeyIndx < KeysAndDefaults.Count; curKeyIndx++)
            {
                // Columns follow KeysAndDefaults order, so each registered key must have an entry
                // in SettingsModel.SettingsValues for the lookup below.
                string curKey = KeysAndDefaults[curKeyIndx].Key;
                EBillSettingsValueView curSettingsValueView = SettingsModel.SettingsValues[curKey];

                // The tax row overrides run before value resolution, so these columns skip
                // validation and are not added to the export row model; each still writes its "|"
                // first because none of them is the first column.
                if (isAddTaxLine && curKey == "EXP/FEE/INV_ADJ_TYPE")
                {
                    output.Append("|");
                    output.Append("E");
                    continue;
                }
                else if (isAddTaxLine && curKey == "LINE_ITEM_NUMBER_OF_UNITS")
                {
                    output.Append("|");
                    output.Append(1);
                    continue;
                }
                else if (isAddTaxLine && curKey == "LINE_ITEM_EXPENSE_CODE")
                {
                    output.Append("|");
                    // E123 wins when both tax flags are set.
                    output.Append(IsAddTaxLineE123 ? "E123" : "E124");
                    continue;
                }
                else if (isAddTaxLine && curKey == "LINE_ITEM_DESCRIPTION")
                {
                    output.Append("|");
                    output.Append(IsAddTaxLineE123 ? "Total Sales Tax" : "Sales Tax on Fees");
                    continue;
                }
                else if (isAddTaxLine && (curKey == "LINE_ITEM_TOTAL" || (curKey == "LINE_ITEM_UNIT_COST")))
                {
                    output.Append("|");
                    // Total and unit cost both equal the tax amount, consistent with the unit
                    // count of 1 written above.
                    output.Append(InvoiceData.Tax);
                    continue;
                }
                else if (isAddTaxLine && (curKey == "LINE_ITEM_TASK_CODE" || curKey == "LINE_ITEM_ACTIVITY_CODE" ||
                    curKey == "TIMEKEEPER_ID" || curKey == "TIMEKEEPER_NAME" || curKey == "TIMEKEEPER_CLASSIFICATION"))
                {
                    output.Append("|");
                    continue;
                }
                else if (isAddTaxLine && curKey == "LINE_ITEM_ADJUSTMENT_AMOUNT")
                {
                    output.Append("|");
                    output.Append("0.00");
                    continue;
                }

                //Get the value using what the value is stored in and use the ProcessValue method to format it.
                string baseValue = curSettingsValueView.TextValue ?? ""; //default if null
                switch (curSettingsValueView.ObjectType)
                {
                    case (int)ControlTypeObjectTypeFieldEnum.Invoice: //Invoice
                        // Invoice-level columns are looked up on the current invoice by setting
                        // key, replacing any text value.
                        baseValue = GetInvoiceValueBySettingKey(curSettingsValueView.Key);
                        break;
                    case (int)ControlTypeObjectTypeFieldEnum.Line: //Line
                        // An explicit text value overrides the line field; only when it is empty
                        // is the item's field read by FieldId.
                        baseValue = string.IsNullOrEmpty(curSettingsValueView.TextValue) ? curLineItem.GetFieldValue(curSettingsValueView.FieldId) : curSettingsValueView.TextValue;
                        break;
                }

                // The four arguments match the lambdas registered in the constructor, so the base
                // value resolved above reaches lambdas such as the task and expense code columns.
                string finalValue = curSettingsValueView.ProcessValue(curLineItem, lineItemNum, isDiscountLine, baseValue);
                EBillValidationError curError = null;

                // Discount rows are exempt because they leave required columns such as units
                // empty.
                if (curSettingsValueView.IsRequired && !isDiscountLine && string.IsNullOrEmpty(finalValue)) //required
                {
                    curError = EBillValidationError.Required(currentExportRow.RowIndex, curKeyIndx, curSettingsValueView.DisplayedKey, InvoiceData.InvoiceId, InvoiceData.InvoiceName);
                }

                // A required error needs an empty value and a length error a non-empty one, so at
                // most one of the two applies to a column.
                if (!string.IsNullOrEmpty(finalValue) && curSettingsValueView.MaxLength > 0 && finalValue.Length > curSettingsValueView.MaxLength.Value)  //length
                {
                    curError = EBillValidationError.MaxLength(currentExportRow.RowIndex, curKeyIndx, curSettingsValueView.DisplayedKey, curSettingsValueView.MaxLength.Value, InvoiceData.InvoiceId, InvoiceData.InvoiceName);
                }

                //Filter to prevent duplicates
                if (curError != null && !invoiceTableErrorCache.Contains(curKey)) //Will be first
                {
                    validationResult.Errors.Add(curError);
                    if (curSettingsValueView.ObjectType == (int)ControlTypeObjectTypeFieldEnum.Invoice)
                    {
                        invoiceTableErrorCache.Add(curKey);
                    }
                }

                //Convert to value in file
                currentExportRow.Columns.Add(new EBillExportColumn { RowIndex = currentExportRow.RowIndex, ColumnIndex = curKeyIndx, ColumnValue = finalValue ?? "" });
                // "|" goes before every column except index 0, so no row starts or ends with a
                // separator.
                if (curKeyIndx > 0)
                {
                    output.Append("|");
                }

                // The suffix is added after validation and after the export column is recorded, so
                // only the file text carries "id-postcode", e.g. "123456789-10001", and the length
                // check never sees it.
                if(IsAddZip && curKey == "LAW_FIRM_ID")
                {
                    // The system settings are fetched again for every row; a missing setting gives
                    // an empty post code and leaves the ID unchanged.
                    var postCode = _requestManager.GetSystemSettingsForNonDefinedGroupLedes("EBilling").Settings.FirstOrDefault(s => s.SettingKey == "EBilling_LawFirmPostCode")?.Value.ToString() ?? string.Empty;
                    if(!string.IsNullOrEmpty(postCode))
                        finalValue = $"{finalValue}-{postCode}";
                }

                output.Append(finalValue);
            }

            output.AppendLine("[]");

            // Errors accumulate across all rows and invoices, so after the first error the result
            // stays invalid; nothing here sets it back to true.
            if (validationResult.Errors.Any() && !SkipValidation)
            {
                validationResult.IsValid = false;
            }
        }
    }
}
