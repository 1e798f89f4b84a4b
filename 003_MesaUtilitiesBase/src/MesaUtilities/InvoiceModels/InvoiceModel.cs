/*
 * Holds one bill: its line items, payments, credits, refunds, transfers, trust accounts, and the
 * print and settings flags used to render it. Assigning LineItems or calling SetLineItems
 * recalculates the cached subtotal, taxable, non-taxable, time and expense totals, then rebuilds
 * the printed groups. Tax, invoice total, balance-due and payment-summary values are worked out on
 * every read from those cached totals and the record lists. The summary builders, the flat-rate
 * summary and MergePossiblePayoff each change this shared state in place, and the model
 * round-trips through XML with GetXML and FromXML. Discount values, flat-rate settings and
 * InvoiceGridSettings must be set before the line items, because SetLineItems reads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using MesaUtilities;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations.Schema;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// List properties backed by a private field create an empty list on first read, so callers can
    /// add to them without null checks. The plain auto-property lists, such as AdditionalFields,
    /// GridColumns, TrustAccounts, OverPayments and ExpenseDocuments, can still be null.
    /// </summary>
    [SettingsDataObject]
    public class InvoiceModel : IPayableBillModel
    {
        /// <summary>
        /// Cover page, date-and-number section and sub-sections print by default; previous balance,
        /// the auto-apply options and the other flags start off. LineItems is not assigned here, so
        /// totals and groups stay at their defaults until SetLineItems runs.
        /// </summary>
        public InvoiceModel()
        {
            LineItemGroups = new List<LineItemGroup>();
            PrintPreviousBalance = false;
            AutoApplyCredits = false;
            AutoApplyPayments = false;
            AutoApplyTrust = false;
            AutoApplyRetainer = false;
            BillPaymentOptions = new List<BillPaymentOption>();
            GeneratingStatement = false;
            PrintDateAndNumberSection = true;
            PrintCoverPage = true;
            PrintSubSections = true;
            SeperateExpense = false;
            isFlatRate = false;
            HidePaymentSection = false;
            BillsOption = 0;
            ObjectType = 0;
            IsConsolidatedBill = false;
        }

        /// <summary>
        /// Stored as given; nothing in this class derives it from LineItems, so it can disagree
        /// with the list's actual size.
        /// </summary>
        public int TotalLineItemCount { get; set; }

        /// <summary>
        /// Counts entries that are non-null and not hidden. For example, five items with two marked
        /// HideFromInvoice give 3. Time items hidden by CreateFlatRateSummary stop counting, while
        /// the summary line itself counts.
        /// </summary>
        public int VisibleCount
        {
            get
            {
                int visibleCount = 0;
                if (!NorleNiaBase.CollectionIsNullOrEmpty(LineItems))
                {
                    visibleCount = LineItems.Where(entry => entry != null && !entry.HideFromInvoice).Count();
                }
                return visibleCount;
            }
        }
        /// <summary>
        /// True whenever no line item is visible. That includes every item being hidden, an empty
        /// list, and the state after SetLineItems with clear set to true, which keeps the totals
        /// but empties the list.
        /// </summary>
        public bool IsStatement
        {
            get
            {
                return VisibleCount <= 0;
            }
        }
        public BillHistoryEntryFilter HistoryBillFiterData { get; set; }

        /// <summary>
        /// Replaced wholesale by SetLineItems and ClearLineItems. A null assigned through
        /// SetLineItems is swapped for a new empty list on the next read of LineItems.
        /// </summary>
        private List<LineItemModel> _lineItems = new List<LineItemModel>();
        /// <summary>
        /// The setter goes through SetLineItems, so every assignment recalculates totals and
        /// regroups. Adding to or removing from the returned list in place does neither, so call
        /// SetLineItems again after editing it directly.
        /// </summary>
        public List<LineItemModel> LineItems
        {
            get
            {
                if (_lineItems == null)
                {
                    _lineItems = new List<LineItemModel>();
                }
                return _lineItems;
            }
            set
            {
                SetLineItems(value);
            }
        }
        public List<BillPaymentOption> BillPaymentOptions { get; set; }
        public LineItemConfig LineItemConfig { get; set; }

        /// <summary>
        /// An InvoiceNumber of "1042" gives "Invoice #1042". An empty number or "0" falls back to
        /// the issue date's short date followed by " Invoice", provided the parsed date is not
        /// DateTime.MinValue. Otherwise the result is an empty string.
        /// </summary>
        public string Description
        {
            get
            {
                if (!string.IsNullOrEmpty(InvoiceNumber) && InvoiceNumber != "0")
                {
                    return string.Format("Invoice #{0}", InvoiceNumber);
                }
                else if (IssueDateAsDate  != DateTime.MinValue)
                {
                    return string.Format("{0} Invoice", IssueDateAsDate.ToShortDateString());
                }
                return string.Empty;
            }
        }
        public Guid InvoiceId { get; set; }
        public string InvoiceName { get; set; }
        public Guid Case { get; set; }
        public string Casename { get; set; }
        public string CaseId { get; set; }
        public string CaseClientId { get; set; }
        public string CaseLabel { get; set; }
        public string CaseAlternateDisplay { get; set; }
        public string Status { get; set; }
        public Guid BillToContact { get; set; }
        public Guid Company { get; set; }
        public Guid Attorney { get; set; }
        public decimal TaxRate { get; set; }
        public decimal Interest { get; set; }
        public bool IsInterestManual { get; set; }
        public bool ChargeSalesTax { get; set; }
        public Guid TaxItem { get; set; }
        public string InvoiceNumber { get; set; }
        public string IssueDate { get; set; }

        /// <summary>
        /// Parsed again from the IssueDate string on every read, so a change to IssueDate shows up
        /// here immediately.
        /// </summary>
        public DateTime IssueDateAsDate
        {
            get
            {
                return NorleNiaBase.ParseDate(IssueDate);
            }
        }

        /// <summary>
        /// Public and read/write, so XmlSerializer writes it, while the getter-only SubTotal is not
        /// written. SetLineItemDependentFields assigns it, and any value set by hand is overwritten
        /// on the next SetLineItems call.
        /// </summary>
        public decimal _SubTotal { get; set; }
        //This is the total of all the precalculated totals for the line items
        public decimal SubTotal
        {
            get
            {
                return _SubTotal;
            }
        }

        /// <summary>
        /// TaxRate is applied as a fraction: a taxable total of 90.00 at 0.0825 gives 7.425, which
        /// rounds to 7.43 because midpoints go away from zero. A TaxRate change takes effect at
        /// once, but a discount change needs SetLineItems to refresh TaxableTotal.
        /// </summary>
        public decimal Tax
        {
            get
            {
                return Math.Round(TaxableTotal * TaxRate, 2, MidpointRounding.AwayFromZero);
            }
        }
        public decimal _TaxableTotal { get; set; }
        /// <summary>
        /// Chosen by SetLineItemDependentFields. With taxable items of 100, non-taxable items of 50
        /// and a discount of 60, the discount exceeds the non-taxable 50, so this becomes subtotal
        /// 150 minus 60, which is 90. With a discount of 40 it stays at the taxable items' sum of
        /// 100.
        /// </summary>
        public decimal TaxableTotal
        {
            get
            {
                return _TaxableTotal;
            }
        }
        public decimal _NonTaxableTotal { get; set; }
        /// <summary>
        /// Sums every line item that is not taxable, with no billable or flat-rate-summary filter,
        /// so non-billable lines are included here although SubTotal leaves them out.
        /// </summary>
        public decimal NonTaxableTotal
        {
            get
            {
                return _NonTaxableTotal;
            }
        }
        public decimal TotalBilledYearToDate { get; set; }
        public decimal TotalFeesYearToDate { get; set; }
        public decimal TotalExpensesYearToDate { get; set; }
        public decimal TotalBilledToDate { get; set; }
        public decimal TotalFeesToDate { get; set; }
        public decimal TotalExpensesToDate { get; set; }

        //This is the total amount of all the time line items in the 
        //current bill (no deductions, additions, etc.)
        public decimal _TimeTotalAmount { get; set; }
        /// <summary>
        /// Summed from Class 1 items other than the flat-rate summary line. In flat-rate mode with
        /// no such item, PostFlatRateFeeTotal is added instead.
        /// </summary>
        public decimal TimeTotalAmount
        {
            get
            {
                return _TimeTotalAmount;
            }
        }

        //This is the total amount of all the expense line items in the 
        //current bill (no deductions, additions, etc.)
        public decimal _ExpenseTotalAmount { get; set; }
        /// <summary>
        /// Summed from Class 2 items other than the flat-rate summary line, hidden and non-billable
        /// items included.
        /// </summary>
        public decimal ExpenseTotalAmount
        {
            get
            {
                return _ExpenseTotalAmount;
            }
        }

        //Returns the total after cost of applying tax
        public decimal InvoiceTotal
        {
            // Example: SubTotal 150, Tax 7.43, Interest 5 and DiscountTotal 60 give 102.43. The
            // discount is subtracted here even when TaxableTotal was already reduced by it before
            // tax was applied.
            get
            {
                return SubTotal + Tax + Interest - DiscountTotal;
            }
        }
        /// <summary>
        /// Stored, not derived from the totals above. MergePossiblePayoff lowers it by the merged
        /// payments and credits.
        /// </summary>
        public decimal Balance
        {
            get;
            set;
        }
        //If the discount is a rate rather than a whole amount, this value will be used
        public decimal DiscountRate
        {
            get;
            set;
        }
        //discount amount
        public decimal DiscountAmount
        {
            get;
            set;
        }
        /// <summary>
        /// The base that DiscountRate is multiplied by. It is ignored whenever DiscountRate is zero
        /// or negative.
        /// </summary>
        public decimal DiscountableTotal
        {
            get;
            set;
        }
        //Returns the discount amount given the rate or the defined constant amount
        public decimal DiscountTotal
        {
            // Example: a rate of 0.10 on 255.55 gives 25.555, which rounds to 25.56. A rate of 0
            // returns DiscountAmount unchanged, even if that is negative.
            get
            {
                if (this.DiscountRate > 0)
                {
                    return Math.Round(this.DiscountRate * this.DiscountableTotal, 2, System.MidpointRounding.AwayFromZero);
                }
                else
                {
                    return this.DiscountAmount;
                }
            }
        }

        /// <summary>
        /// Stored separately from TransferRecords; nothing here keeps the amount and the list in
        /// step.
        /// </summary>
        public decimal Transfers { get; set; }
        private List<PaymentCreditModel> _transferRecords;
        public List<PaymentCreditModel> TransferRecords
        {
            get
            {
                if (_transferRecords == null)
                {
                    _transferRecords = new List<PaymentCreditModel>();
                }
                return _transferRecords;
            }
            set
            {
                _transferRecords = value;
            }
        }
        public decimal RetainerTransfers { get; set; }
        private List<PaymentCreditModel> _retainerTransferRecords;

        public List<PaymentCreditModel> RetainerTransferRecords
        {
            get
            {
                if (_retainerTransferRecords == null)
                {
                    _retainerTransferRecords = new List<PaymentCreditModel>();
                }
                return _retainerTransferRecords;
            }
            set
            {
                _retainerTransferRecords = value;
            }
        }
        /// <summary>
        /// Summed on each read over every unallocated record, zero amounts included.
        /// </summary>
        public decimal UnallocatedAmount
        {
            get
            {
                return PaymentUnallocatedRecords.Sum(x => x.Amount);
            }
        }

        private List<PaymentUnallocated> _paymentUnallocatedRecords;
        public List<PaymentUnallocated> PaymentUnallocatedRecords
        {
            get
            {
                if (_paymentUnallocatedRecords == null)
                {
                    _paymentUnallocatedRecords = new List<PaymentUnallocated>();
                }
                return _paymentUnallocatedRecords;
            }
            set
            {
                _paymentUnallocatedRecords = value;
            }
        }
        /// <summary>
        /// Builds a new list on each read without the zero-amount records. Its sum equals
        /// UnallocatedAmount; only the lines listed differ.
        /// </summary>
        public List<PaymentUnallocated> PaymentUnallocatedRecordsPrint
        {
            get
            {
                return PaymentUnallocatedRecords.Where(x => x.Amount != Decimal.Zero).ToList();
            }
        }

        public decimal UnallocatedAmountPrint
        {
            get
            {
                return PaymentUnallocatedRecordsPrint.Sum(x => x.Amount);
            }
        }

        /// <summary>
        /// A public field rather than a property, so XmlSerializer still includes it in GetXML
        /// output.
        /// </summary>
        public PaymentUnallocated NegativeBillUnallocated;

        private List<PaymentCreditDistribution> _possiblePaymentUnallocatedDistributions;

        /// <summary>
        /// Read by MergePossiblePayoff on the payoff model. Each entry's Amount is taken off this
        /// model's unallocated record that has the same Id.
        /// </summary>
        public List<PaymentCreditDistribution> PossiblePaymentUnallocatedDistributions
        {
            get
            {
                if (_possiblePaymentUnallocatedDistributions == null)
                {
                    _possiblePaymentUnallocatedDistributions = new List<PaymentCreditDistribution>();
                }
                return _possiblePaymentUnallocatedDistributions;
            }
            set
            {
                _possiblePaymentUnallocatedDistributions = value;
            }
        }

        private List<PaymentCreditDistribution> _possibleCreditUnallocatedDistributions;

        /// <summary>
        /// Merged the same way as the payment distributions, and reduces the same
        /// PaymentUnallocatedRecords list.
        /// </summary>
        public List<PaymentCreditDistribution> PossibleCreditUnallocatedDistributions
        {
            get
            {
                if (_possibleCreditUnallocatedDistributions == null)
                {
                    _possibleCreditUnallocatedDistributions = new List<PaymentCreditDistribution>();
                }
                return _possibleCreditUnallocatedDistributions;
            }
            set
            {
                _possibleCreditUnallocatedDistributions = value;
            }
        }

        /// <summary>
        /// All four auto-apply flags start false in the constructor.
        /// </summary>
        public bool AutoApplyPayments { get; set; }
        public bool AutoApplyCredits { get; set; }
        public bool AutoApplyTrust { get; set; }
        public bool AutoApplyRetainer { get; set; }
        public string DueDate { get; set; }
        public string Terms { get; set; }
        /// <summary>
        /// Traced: a due date equal to the issue date is treated as absent. With a due date and
        /// Terms "30" the result is the DueDate text plus " (Net 30)". With a due date and Terms
        /// missing, zero or unparsable (default -1) it is the DueDate text alone. With no due date
        /// and Terms "30" it is "Net 30". Otherwise it is "Upon Receipt".
        /// </summary>
        public string DueDateDisplay
        {
            get
            {
                DateTime dueDate = NorleNiaBase.ParseDate(DueDate);
                if (NorleNiaBase.ParseDate(IssueDate) == dueDate)
                {
                    dueDate = DateTime.MinValue;
                }
                int terms = NorleNiaBase.ParseInteger(Terms, -1);

                if (dueDate != DateTime.MinValue && terms > 0)
                {
                    return string.Format("{0:d} (Net {1:N0})", DueDate, terms);
                }
                else if (dueDate != DateTime.MinValue && terms <= 0)
                {
                    return string.Format("{0:d}", DueDate);
                }
                else if (dueDate == DateTime.MinValue && terms > 0)
                {
                    return string.Format("Net {0:N0}", Terms);
                }

                return "Upon Receipt";
            }
        }
        public bool PrintCoverPage { get; set; }
        public bool PrintTrustTransactions { get; set; }
        public bool PrintRetainerTransactions { get; set; }

        /// <summary>
        /// Sums replenishment only over accounts not flagged as retainer; a null or empty
        /// TrustAccounts list gives zero.
        /// </summary>
        public decimal TotalTrustReplenishmentRequired
        {
            get
            {
                if (TrustAccounts != null && TrustAccounts.Count > 0)
                {
                    return TrustAccounts.Where(a => !a.IsRetainer).Sum(a => a.TrustReplenishmentRequired);
                }
                else
                {
                    return decimal.Zero;
                }
            }
        }

        /// <summary>
        /// The retainer counterpart of the sum above; the two together cover every trust account
        /// exactly once.
        /// </summary>
        public decimal TotalRetainerReplenishmentRequired
        {
            get
            {
                if (TrustAccounts != null && TrustAccounts.Count > 0)
                {
                    return TrustAccounts.Where(a => a.IsRetainer).Sum(a => a.TrustReplenishmentRequired);
                }
                else
                {
                    return decimal.Zero;
                }
            }
        }

        /// <summary>
        /// Example: a previous balance of 500 and a Balance of 102.43 give 602.43. Replenishment
        /// amounts are not included here.
        /// </summary>
        public decimal TotalBalanceDue
        {
            get
            {
                return PreviousBalance + Balance;
            }
        }

        /// <summary>
        /// With previous balance printed: 500 + 102.43 − payments 200 − credits 20 + trust
        /// replenishment 100 + retainer 0 = 482.43. Without it, the stored Balance plus both
        /// replenishment totals is used.
        /// </summary>
        public decimal TotalBalanceDuePrint
        {
            get
            {
                if (PrintPreviousBalance)
                {
                    return PreviousBalance + InvoiceTotal - TotalPaymentsPrint - TotalCreditsPrint
                        + TotalTrustReplenishmentRequired + TotalRetainerReplenishmentRequired;
                }
                else
                {
                    return Balance + TotalTrustReplenishmentRequired + TotalRetainerReplenishmentRequired;
                }
            }
        }



        /// <summary>
        /// Same two paths as TotalBalanceDuePrint, but with no trust or retainer replenishment
        /// added.
        /// </summary>
        public decimal TotalBalanceDueClientPortal
        {
            get
            {
                if (PrintPreviousBalance)
                {
                    return PreviousBalance + InvoiceTotal - TotalPaymentsPrint - TotalCreditsPrint;
                }
                else
                {
                    return Balance;
                }
            }
        }

        /// <summary>
        /// The print path uses only the records marked ShouldPrint, plus printed unallocated
        /// amounts less refunds. The other path uses the stored TotalPayments and Credits totals.
        /// </summary>
        public decimal TotalDebitsAndCredits
        {
            get
            {
                if (PrintPreviousBalance)
                {
                    return TotalPaymentsPrint + TotalCreditsPrint;
                }
                else
                {
                    return TotalPayments + Credits;
                }
            }
        }

        public string EmailMessage { get; set; }
        public bool PrintPreviousBalance { get; set; }
        public decimal PreviousBalance { get; set; }
        public string PreviousIssueDate { get; set; }
        public DateTime PreviousIssueDateAsDate
        {
            get
            {
                return NorleNiaBase.ParseDate(PreviousIssueDate);
            }
        }
        public string CustomerName { get; set; }
        public string CompanyName { get; set; }
        public string CustomerEmail { get; set; }
        public string CustomerAddress1 { get; set; }
        public string CustomerAddress2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zipcode { get; set; }
        public string Phone { get; set; }
        public BillToFieldsSettings BillToInfo { get; set; }
        public string Class { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsPosted { get; set; }
        public Guid GeneratedAttachmentId { get; set; }
        public bool ShowPaymentButton { get; set; }
        public PaymentProcessorSettings PaymentProcessor { get; set; }
        public decimal PaymentProcessorAmount { get; set; }
        public string PaymentProcessorError { get; set; }

        public bool isTrustReplenishmentChecked { get; set; }

        /// <summary>
        /// DateTime.MinValue is the unset value and prints as an empty string; any other date uses
        /// the current culture's short date format.
        /// </summary>
        public string StartDateFormatted
        {
            get
            {
                if (StartDate == DateTime.MinValue)
                {
                    return "";
                }
                return StartDate.ToShortDateString();
            }
        }

        public string EndDateFormatted
        {
            get
            {
                if (EndDate == DateTime.MinValue)
                {
                    return "";
                }
                return EndDate.ToShortDateString();
            }
        }

        // Use for tracking line items that were removed in UI
        public string[] DeletedLineItems { get; set; }

        // Remaining Fields: Used to store core Cm fields and custom fields
        public List<BasicField> AdditionalFields { get; set; }

        /// <summary>
        /// GroupLineItems reads its Columns, and SetLineItems calls GroupLineItems. When this is
        /// null at that point, LineItemGroups is left as it was, so assign it before the line
        /// items.
        /// </summary>
        public InvoiceGridSettings InvoiceGridSettings { get; set; }

        public List<GridColumn> GridColumns { get; set; }
        
        public List<GridColumn> TimeColumns { get; set; }
        
        public List<GridColumn> ExpenseColumns { get; set; }

        public List<GridColumn> StaffSummaryColumns { get; set; }

        public string InvoiceViewSetting { get; set; }

        public string CurrentInvoiceViewName { get; set; }

        // can contain "Fees" "Expenses";
        public string lineItemsTimeName = "Fees";
        /// <summary>
        /// These labels are public fields with defaults, so XmlSerializer writes them and FromXML
        /// restores whatever text was saved.
        /// </summary>
        public string lineItemsTimeFooter = "Fees Subtotal";
        public string lineItemsExpenseName = "Expenses";
        public string lineItemsExpenseFooter = "Expenses Subtotal";

        public InvoiceTemplate InvoiceTemplate { get; set; }

        /// <summary>
        /// Replaced by GroupLineItems whenever the grid settings have columns; the constructor
        /// starts it as an empty list.
        /// </summary>
        public List<LineItemGroup> LineItemGroups { get; set; }
        /// <summary>
        /// Set only when the level-2 grouping column is Class. GroupLineItems never clears this or
        /// ExpenseLineItemGroup, so either can still point to a group from an earlier grouping.
        /// </summary>
        public LineItemGroup TimeLineItemGroup { get; set; }
        public LineItemGroup ExpenseLineItemGroup { get; set; }

        /// <summary>
        /// Serializes with the runtime type, so a subclass's members are written too. Each read
        /// serializes again. Members marked XmlIgnore and getter-only properties such as SubTotal,
        /// Tax and InvoiceTotal are left out.
        /// </summary>
        public string GetXML
        {
            get
            {
                StringWriter stringWriter = new StringWriter();
                XmlTextWriter xmlWriter = null;
                try
                {
                    XmlSerializer serializer = new XmlSerializer(GetType());
                    xmlWriter = new XmlTextWriter(stringWriter);
                    serializer.Serialize(xmlWriter, this);
                }
                finally
                {
                    stringWriter.Close();
                    if (xmlWriter != null)
                    {
                        xmlWriter.Close();
                    }
                }
                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// A null argument makes the StringReader constructor throw. A serializer failure
        /// propagates after both readers are closed, so the pre-built empty invoice is only a
        /// starting value and never reaches the caller when deserialization fails.
        /// </summary>
        public static InvoiceModel FromXML(string xml)
        {
            StringReader stringReader = null;
            XmlTextReader xmlReader = null;
            InvoiceModel invoice = new InvoiceModel();
            try
            {
                stringReader = new StringReader(xml);
                XmlSerializer serializer = new XmlSerializer(typeof(InvoiceModel));
                xmlReader = new XmlTextReader(stringReader);
                // Clearing the resolver stops the reader from fetching external DTDs or entities
                // while parsing.
                xmlReader.XmlResolver = null;
                invoice = (InvoiceModel)serializer.Deserialize(xmlReader);
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
                if (stringReader != null)
                {
                    stringReader.Close();
                }
            }
            return invoice;
        }

        /// <summary>
        /// Returns the first non-null field whose id matches under StringsAreEqual, giving its
        /// DisplayValue when asked and its DataValue otherwise. With no fields or no match it
        /// returns an empty string.
        /// </summary>
        public string GetAdditionalField(string fieldId, bool getDisplayValue = false)
        {
            if (!NorleNiaBase.CollectionIsNullOrEmpty(AdditionalFields))
            {
                BasicField field = AdditionalFields.FirstOrDefault(a => a != null && NorleNiaBase.StringsAreEqual(a.FieldId, fieldId));
                if (field != null)
                {
                    if (getDisplayValue)
                    {
                        return field.DisplayValue;
                    }
                    return field.DataValue;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds up to two nesting levels of groups from the grid columns tagged with GroupLevel
        /// "1" and "2". SetLineItems calls it with no filter; history bills call it with a filter
        /// and historyBill set to true. When grid settings or their columns are null, nothing
        /// changes.
        /// </summary>
        public void GroupLineItems(BillHistoryEntryFilter filter = null, bool historyBill = false)
        {
            if (this.InvoiceGridSettings != null && this.InvoiceGridSettings.Columns != null)
            {
                // GroupLevel is compared as a string, and only the first match is used. If no
                // column has level "1", the list below is still emptied, so the bill ends up with
                // no groups.
                var groupLevel1Column = this.InvoiceGridSettings.Columns.Where(a => a.GroupLevel == "1").Select(a => a)
                    .FirstOrDefault();
                LineItemGroups = new List<LineItemGroup>();

                if (groupLevel1Column != null)
                {
                    var quantityColumn = this.InvoiceGridSettings.Columns.Where(a => a.DataField == "Quantity")
                        .Select(a => a).FirstOrDefault();
                    var priceColumn = this.InvoiceGridSettings.Columns.Where(a => a.DataField == "Price")
                        .Select(a => a).FirstOrDefault();
                    var totalColumn = this.InvoiceGridSettings.Columns.Where(a => a.DataField == "Total")
                        .Select(a => a).FirstOrDefault();

                    // Class keys sort descending and other keys ascending, both as strings. With
                    // Class grouping, for example, "Time" comes before "Expense".
                    var lineItemGroup1 = groupLevel1Column.DataField == "Class" ?
                        LineItems.GroupBy(a => a.GetFieldValue(groupLevel1Column)).OrderByDescending(newGroup => newGroup.Key)
                        : LineItems.GroupBy(a => a.GetFieldValue(groupLevel1Column)).OrderBy(newGroup => newGroup.Key);
                    foreach (var lineItemGroup in lineItemGroup1)
                    {
                        var lig1 = new LineItemGroup()
                        {
                            GroupName = lineItemGroup.Key,
                            LineItems = lineItemGroup.ToList()
                        };

                        lig1.GroupColumnName = groupLevel1Column.Label;
                        // Expense groups under Class grouping always get the plain "Qty" and
                        // "Price" labels; other groups take the grid column labels, or those
                        // defaults when the column is missing.
                        lig1.QtyColumnLabel = groupLevel1Column.DataField == "Class" && lineItemGroup.Key == "Expense"? "Qty" : quantityColumn != null ? quantityColumn.Label : "Qty";
                        lig1.PriceColumnLabel = groupLevel1Column.DataField == "Class" && lineItemGroup.Key == "Expense" ? "Price" : priceColumn != null ? priceColumn.Label : "Price";
                        lig1.AmountColumnLabel = totalColumn != null ? totalColumn.Label : "Amount";

                        // The filter rewrites GroupLevel on the shared grid columns, ProductName
                        // or Date, to "2". The change persists in InvoiceGridSettings and affects
                        // every later grouping call, including the one SetLineItems makes.
                        if (filter != null)
                        {
                            //level2
                            if (filter.HistoryBillGroup == HistoryBillGroup.TimeExpense_Code)
                            {
                                foreach (var c in this.InvoiceGridSettings.Columns.Where(c => c.DataField == "ProductName"))
                                {
                                    c.GroupLevel = "2";
                                }
                            }
                            else if (filter.HistoryBillGroup == HistoryBillGroup.TimeExpense_Date)
                            {
                                foreach (var c in this.InvoiceGridSettings.Columns.Where(c => c.DataField == "Date"))
                                {
                                    c.GroupLevel = "2";
                                }
                            }

                        }
                       
                        // Looked up again on each level-1 pass, after the filter has had a chance
                        // to tag a column as level 2.
                        var groupLevel2Column = this.InvoiceGridSettings.Columns.Where(a => a.GroupLevel == "2")
                            .Select(a => a).FirstOrDefault();

                        if (groupLevel2Column != null)
                        {
                            IEnumerable<IGrouping<string, LineItemModel>> lineItemGroup2 = new List<IGrouping<string, LineItemModel>>();

                            // Class subgroups sort descending, like level 1. History bills keep
                            // only Class 1 items at this level, so their level-2 groups leave out
                            // expense items.
                            if (groupLevel2Column.DataField == "Class")
                            {
                                lineItemGroup2 = lineItemGroup.GroupBy(a => a.GetFieldValue(groupLevel2Column)).OrderByDescending(newGroup => newGroup.Key);
                            }
                            else if (historyBill)
                            {
                                // Date keys are ordered by their parsed value, so "10/02/2023"
                                // follows "09/30/2023", whereas plain string ordering would put it
                                // first.
                                if (groupLevel2Column.DataField == "Date")
                                {
                                    lineItemGroup2 = lineItemGroup.Where(a=> a.Class == 1).GroupBy(a => a.GetFieldValue(groupLevel2Column)).OrderBy(newGroup => NorleNiaBase.ParseDateString(newGroup.Key));
                                }
                                else
                                {
                                    lineItemGroup2 = lineItemGroup.Where(a => a.Class == 1).GroupBy(a => a.GetFieldValue(groupLevel2Column)).OrderBy(newGroup => newGroup.Key);
                                }
                            }
                            else
                            {
                                lineItemGroup2 = lineItemGroup.GroupBy(a => a.GetFieldValue(groupLevel2Column)).OrderBy(newGroup => newGroup.Key);
                            }
                            foreach (var g in lineItemGroup2)
                            {
                                var lig2 = new LineItemGroup();
                                lig2.GroupColumnName = groupLevel2Column.Label;
                                // Under the code history grouping, items inside each subgroup are
                                // sorted by Date; otherwise they keep their existing order.
                                if (filter != null && filter.HistoryBillGroup == HistoryBillGroup.TimeExpense_Code)
                                {
                                    lig2.GroupName = g.Key;
                                    lig2.LineItems = g.OrderBy(x=> x.Date).ToList();
                                }
                                else
                                {
                                    lig2.GroupName = g.Key;
                                    lig2.LineItems = g.ToList();
                                }
                                lig2.QtyColumnLabel = groupLevel2Column.DataField == "Class" && g.Key == "Expense" ? "Qty" : quantityColumn != null ? quantityColumn.Label : "Qty";
                                lig2.PriceColumnLabel = groupLevel2Column.DataField == "Class" && g.Key == "Expense" ? "Price" : priceColumn != null ? priceColumn.Label : "Price";
                                lig2.AmountColumnLabel = totalColumn != null ? totalColumn.Label : "Amount";

                                lig1.LineItemGroups.Add(lig2);
                                // With Class as level 2, the last level-1 group processed supplies
                                // the Time and Expense references.
                                if (groupLevel2Column.DataField == "Class")
                                {
                                    if (g.Key == "Expense")
                                    {
                                        this.ExpenseLineItemGroup = lig2;
                                    }
                                    else if (g.Key == "Time")
                                    {
                                        this.TimeLineItemGroup = lig2;
                                    }
                                }
                            }
                        }
                        LineItemGroups.Add(lig1);
                        // When level 1 itself is keyed "Time" or "Expense" and level 2 is Class,
                        // the level-1 group replaces the subgroup reference set just above.
                        if (groupLevel2Column != null && groupLevel2Column.DataField == "Class")
                        {
                            if (lineItemGroup.Key == "Expense")
                            {
                                this.ExpenseLineItemGroup = lig1;
                            }
                            else if (lineItemGroup.Key == "Time")
                            {
                                this.TimeLineItemGroup = lig1;
                            }
                        }
                    }
                }
            }

        }

        [SettingData("InvoiceLeftMargin")]
        public string LeftMargin { get; set; }
        [SettingData("InvoiceRightMargin")]
        public string RightMargin { get; set; }
        [SettingData("InvoiceTopMargin")]
        public string TopMargin { get; set; }
        [SettingData("InvoiceBottomMargin")]
        public string BottomMargin { get; set; }

        [SettingData("Invoice_GeneratedAttachmentBrowserWidth")]
        public string BrowserWidth { get; set; }

        [SettingData("Invoice_RealTimeWebCopy")]
        public bool IsRealTimeWebCopy { get; set; }

        [SettingData("TimeExpenseSettings_ShowBillingCodeDropDown")]
        public bool UsesPrimaryCode { get; set; }

        [SettingData("TimeExpenseSettings_ShowSecondaryCodeDropDown")]
        public bool UsesSecondaryCode { get; set; }

        /// <summary>
        /// Fills StaffSummaryLineItems from Class 1 items only. With the flag true there is one row
        /// per username; with it false there is one row per username, price, non-billable and
        /// hidden combination, and hidden combinations are dropped.
        /// </summary>
        public void setStaffSummary(bool groupStaffSummaryByRate = true)
        {
            this.StaffSummaryLineItems = new List<StaffSummaryLineItem>();

            if (groupStaffSummaryByRate)
            {
                #region Staff Summary Group by user
                // Usernames sort ascending as strings, which fixes the row order of the summary.
                var lineItemGroup = LineItems
                    .Where(a => a.Class == 1)
                    .GroupBy(a => a.Username)
                    .OrderBy(newGroup => newGroup.Key);
                StaffSummaryLineItem s = null;
                foreach (var lineItem in lineItemGroup)
                {
                    s = new StaffSummaryLineItem();
                    s.Name = lineItem.Key;

                    s.IsNonBillable = false;
                    s.HideFromInvoice = false;

                    var lineItems = lineItem.ToList();
                    // Hidden items count toward neither hours nor fees. Non-billable items add
                    // hours but no fees, which lowers the derived rate.
                    s.Hours = lineItems.Where(x=> x.HideFromInvoice == false).Select(a => a.Quantity).Sum();
                    s.Fees = lineItems.Where(x => (x.IsNonBillable == false && x.HideFromInvoice == false)).Select(a => a.Total).Sum();

                    // Example: 2 hours billed at 400 plus 1 hour billed at 300 give 3 hours, 700
                    // in fees and a rate of 233.33…; zero hours give a rate of 0 rather than a
                    // division by zero.
                    s.Rate = (s.Hours > 0) ? s.Fees / s.Hours : 0;

                    var lineItemModel = lineItem.First();
                    // Only fields whose FieldId ends with that suffix are copied, and only from
                    // the group's first item.
                    if (!NorleNiaBase.CollectionIsNullOrEmpty(lineItemModel.AdditionalFields))
                    {
                        for (int i = 0; i < lineItemModel.AdditionalFields.Count; i++)
                        {
                            BasicField field = lineItemModel.AdditionalFields[i];

                            if (!string.IsNullOrEmpty(field.FieldId) && field.FieldId.EndsWith("32:3253"))
                            {
                                s.AddField(field.FieldId, field.DisplayValue);
                            }
                        }
                    }
                    this.StaffSummaryLineItems.Add(s);
                }
                #endregion
            }

            else
            {

                #region Staff Summary Group
                // Ordering by username, then price, then the two flags keeps each user's rows
                // together, ascending by rate.
                var newLineItemGroup = LineItems
                    .Where(a => a.Class == 1)
                    .GroupBy(a => new { a.Username, a.Price, a.IsNonBillable, a.HideFromInvoice })
                    .OrderBy(newGroup => newGroup.Key.Username).ThenBy(newGroup => newGroup.Key.Price).ThenBy(newGroup => newGroup.Key.IsNonBillable).ThenBy(newGroup =>newGroup.Key.HideFromInvoice);

                StaffSummaryLineItem s = null;
                List<StaffSummaryLineItem> initialList = new List<StaffSummaryLineItem>();
                foreach (var lineItem in newLineItemGroup)
                {
                    s = new StaffSummaryLineItem();
                    s.Name = lineItem.Key.Username;
                    s.IsNonBillable = lineItem.Key.IsNonBillable;
                    s.HideFromInvoice = lineItem.Key.HideFromInvoice;
                    var lineItems = lineItem.ToList();
                    s.Hours = lineItems.Where(x => x.HideFromInvoice == false).Select(a => a.Quantity).Sum();
                    s.Fees = lineItems.Where(x => (x.IsNonBillable == false && x.HideFromInvoice == false)).Select(a => a.Total).Sum();
                    // In this branch the rate is the grouped price, not fees divided by hours.
                    s.Rate = lineItem.Key.Price;

                    var lineItemModel = lineItem.First();
                    if (!NorleNiaBase.CollectionIsNullOrEmpty(lineItemModel.AdditionalFields))
                    {
                        for (int i = 0; i < lineItemModel.AdditionalFields.Count; i++)
                        {
                            BasicField field = lineItemModel.AdditionalFields[i];

                            if (!string.IsNullOrEmpty(field.FieldId) && field.FieldId.EndsWith("32:3253"))
                            {
                                s.AddField(field.FieldId, field.DisplayValue);
                            }
                        }
                    }
                    // Combinations whose items are all hidden never reach the output.
                    if (s.HideFromInvoice == false)
                    {
                        initialList.Add(s);
                    }

                }
                // Rows sharing name, rate and both flags are combined with their hours summed;
                // fees, rate and fields come from the first row of each set.
                foreach (var lineItem in initialList.GroupBy(d => new { d.Name, d.Rate, d.IsNonBillable, d.HideFromInvoice })
                    .Select(g => new
                    {
                        Name = g.Key.Name,
                        IsNonBillable = g.Key.IsNonBillable,
                        HideFromInvoice = g.Key.HideFromInvoice,
                        Hours = g.Sum(item => item.Hours),
                        Fees = g.First().Fees,
                        Rate = g.First().Rate,
                        AdditionalFields = g.First().AdditionalFields
                    }
                ))
                {
                    s = new StaffSummaryLineItem();
                    s.Name = lineItem.Name;
                    s.IsNonBillable = lineItem.IsNonBillable;
                    s.HideFromInvoice = lineItem.HideFromInvoice;

                    s.Hours = lineItem.Hours;
                    s.Fees = lineItem.Fees;
                    s.Rate = lineItem.Rate;
                    s.AdditionalFields = lineItem.AdditionalFields;
                    if (s.HideFromInvoice == false)
                    {
                        this.StaffSummaryLineItems.Add(s);
                    }

                }
                #endregion
            }

            // An empty result is stored as null, so callers must check for null rather than for an
            // empty list.
            if (this.StaffSummaryLineItems.Count == 0)
            {
                this.StaffSummaryLineItems = null;
            }

        }

        /// <summary>
        /// Builds one row per expense product name, in ascending name order, from Class 2 items.
        /// </summary>
        public void setExpenseSummary()
        {
            this.ExpenseSummaryLineItems = new List<ExpenseLineItem>();

            #region Expense Summary Group

            var lineItemGroup = LineItems
                .Where(a => a.Class == 2)
                .GroupBy(newGroup => newGroup.ProductName)
                .OrderBy(newGroup => newGroup.Key);
            ExpenseLineItem s = null;
            foreach (var lineItem in lineItemGroup)
            {
                s = new ExpenseLineItem();
                s.Name = lineItem.Key;

                var lineItems = lineItem.ToList();
                // Sums every item's total in the group, hidden and non-billable items included,
                // unlike the staff summary.
                s.Charges = lineItems.Select(a => a.Total).Sum();

                this.ExpenseSummaryLineItems.Add(s);
            }

            #endregion

            // As with the staff summary, no expense items leaves the list null.
            if (this.ExpenseSummaryLineItems.Count == 0)
            {
                this.ExpenseSummaryLineItems = null;
            }

        }

        /// <summary>
        /// Groups every line item, of any class, by product name and price. Expense quantities
        /// therefore add to the hours here.
        /// </summary>
        public void setPhaseTableSummary()
        {
            var tempSummary = new List<PhaseTableSummaryLineItem>();
            this.PhaseTableSummaryLineItems = new List<PhaseTableSummaryLineItem>();

            #region Phase Table Summary Group

            var lineItemGroupSecondary = LineItems
                .GroupBy(newGroup => new
                {
                    ProductName = newGroup.ProductName,
                    Price = newGroup.Price,
                })
                .OrderBy(newGroup => newGroup.Key.ProductName).ThenBy(newGroup => newGroup.Key.Price);
            PhaseTableSummaryLineItem s = null;
            foreach (var lineItem in lineItemGroupSecondary)
            {
                s = new PhaseTableSummaryLineItem();
                s.Name = lineItem.Key.ProductName;

                var lineItems = lineItem.ToList();
                s.Hours = lineItems.Where(x => x.HideFromInvoice == false).Select(a => a.Quantity).Sum();
                s.Fees = lineItems.Where(x => (x.IsNonBillable == false && x.HideFromInvoice == false)).Select(a => a.Total).Sum();                
                // Example: 4 visible hours and 800 in billable fees give a rate of 200; zero hours
                // give 0.
                s.Rate = (s.Hours > 0) ? s.Fees / s.Hours : 0;

                var lineItemModel = lineItem.First();
                if (!NorleNiaBase.CollectionIsNullOrEmpty(lineItemModel.AdditionalFields))
                {
                    for (int i = 0; i < lineItemModel.AdditionalFields.Count; i++)
                    {
                        BasicField field = lineItemModel.AdditionalFields[i];

                        if (!string.IsNullOrEmpty(field.FieldId) && field.FieldId.EndsWith("32:3253"))
                        {
                            s.AddField(field.FieldId, field.DisplayValue);
                        }
                    }
                }
                tempSummary.Add(s);

            }

            // Rows with the same name and computed rate are merged and their hours added. Two
            // price groups can merge when their billable fees per hour come out equal.
            foreach (var lineItem in tempSummary.GroupBy(d => new { d.Name, d.Rate })
                    .Select(g => new
                    {
                        Name = g.Key.Name,
                        Hours = g.Sum(item => item.Hours),
                        Fees = g.First().Fees,
                        Rate = g.First().Rate,
                        AdditionalFields = g.First().AdditionalFields
                    }
                ))
            {
                s = new PhaseTableSummaryLineItem();
                s.Name = lineItem.Name;

                s.Hours = lineItem.Hours;
                s.Fees = lineItem.Fees;
                s.Rate = lineItem.Rate;
                s.AdditionalFields = lineItem.AdditionalFields;
                this.PhaseTableSummaryLineItems.Add(s);
            }
            #endregion

            // Null on an empty result, matching the other summary builders.
            if (this.PhaseTableSummaryLineItems.Count == 0)
            {
                this.PhaseTableSummaryLineItems = null;
            }

        }

        /// <summary>
        /// These summary lists stay null until the matching set method runs and finds at least one
        /// row.
        /// </summary>
        public List<StaffSummaryLineItem> StaffSummaryLineItems { get; set; }
        public List<PhaseTableSummaryLineItem> PhaseTableSummaryLineItems { get; set; }
        public List<ExpenseLineItem> ExpenseSummaryLineItems { get; set; }

        /// <summary>
        /// May be null; the replenishment totals and MergePossiblePayoff all check it before use.
        /// </summary>
        public List<InvoiceTrustModel> TrustAccounts { get; set; }

        /// <summary>
        /// Left out of GetXML output, so StatementOfAccount, RemittanceCopy and
        /// TransactionsForStatement come back null from FromXML.
        /// </summary>
        [XmlIgnore]
        public StatementOfAccount StatementOfAccount { get; set; }

        [XmlIgnore]
        public RemittanceCopy RemittanceCopy { get; set; }

        /// <summary>
        /// Stored; MergePossiblePayoff adds the merged payment amounts to it.
        /// </summary>
        public decimal TotalPayments
        {
            get;
            set;
        }

        private List<PaymentCreditModel> _paymentRecords;

        public List<PaymentCreditModel> PaymentRecords
        {
            set
            {
                _paymentRecords = value;
            }

            get
            {
                if (_paymentRecords == null)
                {
                    _paymentRecords = new List<PaymentCreditModel>();
                }
                return _paymentRecords;
            }
        }

        /// <summary>
        /// With no list yet, this returns the newly created backing list itself, so anything added
        /// to the result also lands in PaymentRecords. Otherwise it returns a new filtered list of
        /// records marked ShouldPrint.
        /// </summary>
        public List<PaymentCreditModel> PaymentRecordsPrint
        {
            get
            {
                if (_paymentRecords == null)
                {
                    if (_paymentRecords == null)
                    {
                        _paymentRecords = new List<PaymentCreditModel>();
                    }
                    return _paymentRecords;
                }
                else
                {
                    return _paymentRecords.Where(x => x.ShouldPrint).ToList();
                }

            }
        }

        /// <summary>
        /// Example: printed payments of 200 plus printed unallocated amounts of 50, less refunds of
        /// 30, give 220.
        /// </summary>
        public decimal TotalPaymentsPrint
        {
            get
            {
                return PaymentRecordsPrint.Sum(a => a.Amount) + UnallocatedAmountPrint - Refunds;

            }

        }

        /// <summary>
        /// Covers only the printable payments flagged FromRetainer, without unallocated amounts or
        /// refunds.
        /// </summary>
        public decimal TotalRetainerPaymentsPrint
        {
            get
            {
                return PaymentRecordsPrint.Where(x => x.FromRetainer).Sum(a => a.Amount);
            }
        }

        public decimal Credits { get; set; }

        private List<PaymentCreditModel> _creditRecords;
        public List<PaymentCreditModel> CreditRecords
        {
            get
            {
                if (_creditRecords == null)
                {
                    _creditRecords = new List<PaymentCreditModel>();
                }
                return _creditRecords;
            }
            set
            {
                _creditRecords = value;
            }
        }

        /// <summary>
        /// Same ownership rule as PaymentRecordsPrint: the backing list is returned only when it
        /// did not yet exist; otherwise the result is a filtered copy.
        /// </summary>
        public List<PaymentCreditModel> CreditRecordsPrint
        {
            get
            {
                if (_creditRecords == null)
                {
                    if (_creditRecords == null)
                    {
                        _creditRecords = new List<PaymentCreditModel>();
                    }
                    return _creditRecords;
                }
                else
                {
                    return _creditRecords.Where(x => x.ShouldPrint).ToList();
                }

            }
        }

        public decimal TotalCreditsPrint
        {
            get
            {
                return CreditRecordsPrint.Sum(a => a.Amount);
            }
        }

        /// <summary>
        /// A stored amount, taken off in TotalPaymentsPrint and added back in GetNetPayment and
        /// GetPrintValTotalPaid.
        /// </summary>
        public decimal Refunds { get; set; }

        private List<PaymentCreditModel> _refundRecords;

        public List<PaymentCreditModel> RefundRecords
        {
            get
            {
                if (_refundRecords == null)
                {
                    _refundRecords = new List<PaymentCreditModel>();
                }
                return _refundRecords;
            }
            set
            {
                _refundRecords = value;
            }
        }

        private List<PaymentUnallocatedPayoffModel> _payoffModels;
        public List<PaymentUnallocatedPayoffModel> PayoffModels
        {
            get
            {
                if (_payoffModels == null)
                {
                    _payoffModels = new List<PaymentUnallocatedPayoffModel>();
                }
                return _payoffModels;
            }
            set
            {
                _payoffModels = value;
            }
        }

        private TrustAccount _trustAccountForAutoPayment;

        /// <summary>
        /// Reading it never gives null: a blank TrustAccount is created on first read and kept, so
        /// a missing account and a blank one look the same to callers.
        /// </summary>
        public TrustAccount TrustAccountForAutoPayment
        {

            get
            {
                if (_trustAccountForAutoPayment == null)
                {
                    _trustAccountForAutoPayment = new TrustAccount();
                }
                return _trustAccountForAutoPayment;
            }
            set
            {
                _trustAccountForAutoPayment = value;
            }
        }

        private TrustAccount _retainerAccountForAutoPayment;

        /// <summary>
        /// Same lazy creation as TrustAccountForAutoPayment, in a separate field.
        /// </summary>
        public TrustAccount RetainerAccountForAutoPayment
        {

            get
            {
                if (_retainerAccountForAutoPayment == null)
                {
                    _retainerAccountForAutoPayment = new TrustAccount();
                }
                return _retainerAccountForAutoPayment;
            }
            set
            {
                _retainerAccountForAutoPayment = value;
            }
        }

        private List<TrustTransactionLineItem> _possibleTrustTransactionLineItems;

        /// <summary>
        /// Read from a payoff model by MergePossiblePayoff; every entry is added to the trust
        /// account named by the first entry's TrustAccountId.
        /// </summary>
        public List<TrustTransactionLineItem> PossibleTrustTransactionLineItems
        {
            get
            {
                if (_possibleTrustTransactionLineItems == null)
                {
                    _possibleTrustTransactionLineItems = new List<TrustTransactionLineItem>();
                }
                return _possibleTrustTransactionLineItems;
            }
            set
            {
                _possibleTrustTransactionLineItems = value;
            }
        }

        private List<TrustTransactionLineItem> _possibleRetainerTransactionLineItems;

        public List<TrustTransactionLineItem> PossibleRetainerTransactionLineItems
        {
            get
            {
                if (_possibleRetainerTransactionLineItems == null)
                {
                    _possibleRetainerTransactionLineItems = new List<TrustTransactionLineItem>();
                }
                return _possibleRetainerTransactionLineItems;
            }
            set
            {
                _possibleRetainerTransactionLineItems = value;
            }
        }

        private List<PaymentCreditModel> _possiblePaymentRecords;
        /// <summary>
        /// MergePossiblePayoff appends these to PaymentRecords and adds their sum to TotalPayments.
        /// </summary>
        public List<PaymentCreditModel> PossiblePaymentRecords
        {
            get
            {
                if (_possiblePaymentRecords == null)
                {
                    _possiblePaymentRecords = new List<PaymentCreditModel>();
                }
                return _possiblePaymentRecords;
            }
            set
            {
                _possiblePaymentRecords = value;
            }
        }

        private List<PaymentCreditModel> _possibleCreditRecords;
        public List<PaymentCreditModel> PossibleCreditRecords
        {
            get
            {
                if (_possibleCreditRecords == null)
                {
                    _possibleCreditRecords = new List<PaymentCreditModel>();
                }
                return _possibleCreditRecords;
            }
            set
            {
                _possibleCreditRecords = value;
            }
        }

        /// <summary>
        /// Folds the proposed payments, credits and trust lines from a payoff model into this bill
        /// and adjusts the totals. A null payoff throws. Its possible lists are never null, because
        /// their getters create them.
        /// </summary>
        public void MergePossiblePayoff(InvoiceModel payoff)
        {
            if (payoff.PossibleTrustTransactionLineItems != null && payoff.PossibleTrustTransactionLineItems.Count > 0 && TrustAccounts != null && TrustAccounts.Count > 0)
            {
                // Only the first line's account id is used; lines naming other accounts still go
                // to that one account.
                int defaultTrustAcctIdForAutoPaymnt = payoff.PossibleTrustTransactionLineItems.ElementAt(0).TrustAccountId;

                // When no account has that id, or the matching account's line list is null, the
                // trust lines are skipped without error.
                if (TrustAccounts.Where(x => x.TrustAccountId == defaultTrustAcctIdForAutoPaymnt).FirstOrDefault()?.TransactionLineItems != null)
                {
                    TrustAccounts.Where(x => x.TrustAccountId == defaultTrustAcctIdForAutoPaymnt).FirstOrDefault().TransactionLineItems.AddRange(payoff.PossibleTrustTransactionLineItems);
                }
            }
            if (payoff.PossibleRetainerTransactionLineItems != null && payoff.PossibleRetainerTransactionLineItems.Count > 0 && TrustAccounts != null && TrustAccounts.Count > 0)
            {
                int defaultRetainerAcctIdForAutoPaymnt = payoff.PossibleRetainerTransactionLineItems.ElementAt(0).TrustAccountId;

                if (TrustAccounts.Where(x => x.TrustAccountId == defaultRetainerAcctIdForAutoPaymnt).FirstOrDefault()?.TransactionLineItems != null)
                {
                    TrustAccounts.Where(x => x.TrustAccountId == defaultRetainerAcctIdForAutoPaymnt).FirstOrDefault().TransactionLineItems.AddRange(payoff.PossibleRetainerTransactionLineItems);

                }
            }

            // The records are shared, not copied, so later changes to them show up in both models.
            this.PaymentRecords.AddRange(payoff.PossiblePaymentRecords);
            this.CreditRecords.AddRange(payoff.PossibleCreditRecords);
            PaymentCreditModel newPayment;
            PaymentCreditModel existingPayment;

            // For each proposed payment, the first record with an empty InvoiceId and the same
            // PaymentId has the proposed amount taken off it.
            for (int i = 0; i < payoff.PossiblePaymentRecords.Count; i++)
            {
                newPayment = payoff.PossiblePaymentRecords[i];
                existingPayment = PaymentRecords.FirstOrDefault(p => p.InvoiceId == Guid.Empty && p.PaymentId == newPayment.PaymentId);
                if (existingPayment != null)
                {
                    existingPayment.Amount -= newPayment.Amount;
                }

            }

            for (int i = 0; i < payoff.PossibleCreditRecords.Count; i++)
            {
                newPayment = payoff.PossibleCreditRecords[i];
                existingPayment = CreditRecords.FirstOrDefault(p => p.InvoiceId == Guid.Empty && p.PaymentId == newPayment.PaymentId);
                if (existingPayment != null)
                {
                    existingPayment.Amount -= newPayment.Amount;
                }
            }

            // Every unallocated record is reduced by the total of the distributions that point to
            // its Id; records with no distribution are reduced by zero.
            if (payoff.PossiblePaymentUnallocatedDistributions.Count > 0)
            {
                PaymentUnallocated existingUnallocated;
                for (int i = 0; i < this.PaymentUnallocatedRecords.Count; i++)
                {
                    existingUnallocated = this.PaymentUnallocatedRecords[i];
                    if (existingUnallocated != null)
                    {
                        decimal sum = payoff.PossiblePaymentUnallocatedDistributions.Where(x => x.PaymentUnallocatedId == existingUnallocated.Id).Sum(x => x.Amount);
                        existingUnallocated.Amount -= sum;
                    }
                }
            }

            if (payoff.PossibleCreditUnallocatedDistributions.Count > 0)
            {
                PaymentUnallocated existingUnallocated;
                for (int i = 0; i < this.PaymentUnallocatedRecords.Count; i++)
                {
                    existingUnallocated = this.PaymentUnallocatedRecords[i];
                    if (existingUnallocated != null)
                    {
                        decimal sum = payoff.PossibleCreditUnallocatedDistributions.Where(x => x.PaymentUnallocatedId == existingUnallocated.Id).Sum(x => x.Amount);
                        existingUnallocated.Amount -= sum;
                    }
                }
            }

            // Example: proposed payments of 300 and credits of 50 raise TotalPayments by 300 and
            // Credits by 50, and take a Balance of 1000 down to 650.
            decimal paymentSum = payoff.PossiblePaymentRecords.Select(a => a.Amount).Sum();
            decimal creditSum = payoff.PossibleCreditRecords.Select(a => a.Amount).Sum();

            this.TotalPayments += paymentSum;
            this.Credits += creditSum;
            this.Balance -= paymentSum + creditSum;

        }

        /// <summary>
        /// Negative values are formatted from their absolute value with a "-" prefix, so the result
        /// always carries a leading minus whatever negative pattern the current culture defines.
        /// </summary>
        public string CurrencyDisplay(decimal value)
        {
            if (value < decimal.Zero)
            {
                return "-" + string.Format("{0:C}", -value);
            }
            else
            {
                return value.ToString("C");
            }
        }
    
        /// <summary>
        /// A fractional rate such as 125.5 is formatted as given; a whole rate is truncated first.
        /// Both use CurrencyDisplay and end with " /hr".
        /// </summary>
        public string RateDisplay(decimal value)
        {
            string rateValue = string.Empty;
            if ((value-Math.Truncate(value))!=0)
            {
               rateValue=CurrencyDisplay(value);
            }
            else
            {
                rateValue = CurrencyDisplay(Math.Truncate(value));
            }
            return rateValue + " /hr";
        }

        public decimal MatterDebitsCredits { get; set; }

        /// <summary>
        /// A zero or negative tax hides the tax row, and so does ShowSubTotal unless a discount or
        /// interest applies.
        /// </summary>
        public bool ShowTax
        {
            get
            {
                return Tax > 0;
            }
        }

        /// <summary>
        /// Uses DiscountTotal, so a rate-based discount that rounds to 0.00 also hides the row.
        /// </summary>
        public bool ShowDiscount
        {
            get
            {
                return DiscountTotal > 0;
            }
        }


        public bool ShowInterest
        {
            get
            {
                return Interest > 0;
            }
        }

        /// <summary>
        /// The subtotal row shows only when some adjustment sits between it and InvoiceTotal.
        /// </summary>
        public bool ShowSubTotal
        {
            get
            {
                return ShowTax || ShowDiscount || ShowInterest;
            }
        }


        //Credits and Payments
        public string GetPaymentsLineName(PaymentCreditModel line)
        {
            // Checked in order: a line flagged both refund and reversal is labelled "Refund".
            if (line.IsRefund)
            {
                return "Refund";
            }
            else if (line.IsReversal)
            {
                return "Payment Reversal";
            }
            else
            {
                return line.IsCredit ? "Credit" : "Payment";
            }
        }

        /// <summary>
        /// Example: a credit record gives "Unapplied Credit"; anything else gives "Unapplied
        /// Payment".
        /// </summary>
        public string GetUnallocatedLineName(PaymentUnallocated line)
        {
            return ("Unapplied " + (line.IsCredit ? "Credit" : "Payment"));
        }

        /// <summary>
        /// Example: a payment of 50 is shown as CurrencyDisplay(-50), and a refund of 30 as
        /// CurrencyDisplay(30).
        /// </summary>
        public string FormatPaymentsLineAmount(PaymentCreditModel line)
        {
            //refunds are always positive, the are debits on the account
            if (line.IsRefund)
            {
                return CurrencyDisplay(line.Amount);
            }
            else
            {
                return CurrencyDisplay(-line.Amount);
            }
        }

        /// <summary>
        /// In print mode, TotalPaymentsPrint − (unallocated − refunds) + credits cancels the
        /// unallocated and refund parts, leaving printed payments plus printed credits. For
        /// example, 220 − 20 + 10 gives 210. Otherwise the stored totals are used.
        /// </summary>
        public decimal GetPrintValTotalPaid
        {
            get
            {
                decimal totalPaid = new decimal();
                if (PrintPreviousBalance)
                {
                    totalPaid = TotalPaymentsPrint - (UnallocatedAmountPrint - Refunds) + TotalCreditsPrint;
                }
                else
                {
                    totalPaid = TotalPayments + Credits;
                }
                return totalPaid;
            }
        }

        /// <summary>
        /// A positive total is shown negated and a negative one as it is, so the shown value is
        /// never positive. It is empty when zero unless the grid settings ask for zero payments.
        /// </summary>
        public string GetPrintValPayCredit
        {
            get
            {
                string paymentOrCredit = string.Empty;
                decimal printValPaid = GetPrintValTotalPaid;
                
                if (printValPaid != decimal.Zero ||
                   (InvoiceGridSettings != null && InvoiceGridSettings.ShowZeroPayments))
                {
                    paymentOrCredit = printValPaid > 0 ? CurrencyDisplay(-printValPaid) : CurrencyDisplay(printValPaid);
                }
                return paymentOrCredit;
            }
        }
        
        /// <summary>
        /// Example: a total paid of 210 with 60 from retainer gives 150, shown as
        /// CurrencyDisplay(-150).
        /// </summary>
        public string GetPrintValPayCreditNoRetainer
        {
            get
            {
                string paymentOrCredit = string.Empty;
                decimal printValPaid = GetPrintValTotalPaid - TotalRetainerPaymentsPrint;

                if (printValPaid != decimal.Zero ||
                   (InvoiceGridSettings != null && InvoiceGridSettings.ShowZeroPayments))
                {
                    paymentOrCredit = printValPaid > 0 ? CurrencyDisplay(-printValPaid) : CurrencyDisplay(printValPaid);
                }
                return paymentOrCredit;
            }
        }

        /// <summary>
        /// Unlike the other payment strings, this ignores ShowZeroPayments and stays empty at zero.
        /// </summary>
        public string GetPrintValPaymentsFromRetainer
        {
            get
            {
                string paymentFromRetainer = string.Empty;
                decimal printValPaid = TotalRetainerPaymentsPrint;
                if (printValPaid != decimal.Zero )
                {
                    paymentFromRetainer = printValPaid > 0 ? CurrencyDisplay(-printValPaid) : CurrencyDisplay(printValPaid);
                }
                return paymentFromRetainer;

            }
        }

        /// <summary>
        /// Shown with its stored sign, and empty when zero.
        /// </summary>
        public string GetPrintValRefund
        {
            get
            {
                string refund = string.Empty;
                if (Refunds != decimal.Zero)
                { 
                    refund = CurrencyDisplay(Refunds); 
                }
                return refund;
            }
        }

        /// <summary>
        /// Zero unless the previous balance is printed; only then do unallocated amounts affect the
        /// printed figures.
        /// </summary>
        public decimal GetPrintTotalUnallocated
        {
            get
            {
                decimal totalUnallocated = new decimal();
                if (PrintPreviousBalance)
                {
                    totalUnallocated = UnallocatedAmountPrint;
                }

                return totalUnallocated;
            }
        }

        /// <summary>
        /// Follows the same sign rule as GetPrintValPayCredit: a positive amount is shown negated.
        /// </summary>
        public string GetPrintValUnallocatedPayment
        {
            get
            {
                decimal totalUnallocated = GetPrintTotalUnallocated;
                string unallocatedPayment = string.Empty;
                if (totalUnallocated != decimal.Zero)
                {
                    unallocatedPayment = totalUnallocated > 0 ? CurrencyDisplay(-totalUnallocated) : CurrencyDisplay(totalUnallocated);
                }
                return unallocatedPayment;
            }
        }

        /// <summary>
        /// Example in print mode: a total paid of 210, refunds of 30 and unallocated amounts of 50
        /// give −210 + 30 − 50, which is −230. Outside print mode it is just the negated total
        /// paid.
        /// </summary>
        public decimal GetNetPayment
        {
            get
            {
                decimal netPayment = -GetPrintValTotalPaid;
                if (PrintPreviousBalance)
                {
                    netPayment += Refunds - GetPrintTotalUnallocated;
                }

                return netPayment;
            }
        }

        /// <summary>
        /// Empty when zero; any other value is formatted with its stored sign.
        /// </summary>
        public string GetPrintValTransfers
        {
            get
            {
                string transferPrint = string.Empty;
                if (Transfers != decimal.Zero)
                { 
                    transferPrint = CurrencyDisplay(Transfers); 
                }
                return transferPrint;
            }
        }

        public string GetPrintValRetainerTransfers
        {
            get
            {
                string retainerTransferPrint = string.Empty;
                if (RetainerTransfers != decimal.Zero)
                { 
                    retainerTransferPrint = CurrencyDisplay(RetainerTransfers); 
                }

                return retainerTransferPrint;
            }
        }

        /// <summary>
        /// Built anew on each read, in this order: printable payments, printable credits, then
        /// every refund and every transfer, with no ShouldPrint filter on the last two.
        /// </summary>
        public List<PaymentCreditModel> GetPaymentsSectionList
        {
            get
            {
                var list = new List<PaymentCreditModel>();

                list.AddRange(PaymentRecordsPrint);

                list.AddRange(CreditRecordsPrint);

                //Adding as refund, but these are all negative in PrintValues
                list.AddRange(RefundRecords);

                //Adding as refund, but these only occur on previous balance
                list.AddRange(TransferRecords);

                return list;
                    
            }
        }

        /// <summary>
        /// Shows when there is any paid amount to print, or any refund, transfer or unallocated
        /// record. HidePaymentSection overrides all of these.
        /// </summary>
        public bool ShowPaymentSection
        {
            get
            {
                return (!string.IsNullOrEmpty(GetPrintValPayCredit) || 
                    RefundRecords.Count > 0 || 
                    TransferRecords.Count > 0 || 
                    PaymentUnallocatedRecords.Count > 0)
                    && !HidePaymentSection;
            }
        }

        /// <summary>
        /// Simply the opposite of IsPosted; the two cannot disagree.
        /// </summary>
        public bool IsPrebill
        {
            get
            {
                return !IsPosted;
            }
        }

        #region Flat Rate Setup

        public bool IsUsingPrebillTemplate { get; set; }
        public bool UseFlatRateSummary { get; set; }
        public string PostFlatRateSummary { get; set; }
        /// <summary>
        /// Used by CreateFlatRateSummary as the summary line's amount, and by
        /// SetLineItemDependentFields when there are no ordinary time items.
        /// </summary>
        public decimal PostFlatRateFeeTotal { get; set; }
        public decimal ProjectAmountRemaining { get; set; }
        public decimal ProjectAmountTotal { get; set; }
        public decimal ProjectPaidTotal { get; set; }
        public FeeArrangementCategories FeeArrangement { get; set; }

        public bool IsFlatRateTaxable { get; set; }

        private bool _isFlatRate = false;
        /// <summary>
        /// Setting false cannot turn flat-rate mode off while FeeArrangement is Project or
        /// Subscription.
        /// </summary>
        public bool isFlatRate
        {
            get
            {
                return _isFlatRate || (this.FeeArrangement == FeeArrangementCategories.Project || this.FeeArrangement == FeeArrangementCategories.Subscription);
            }
            set
            {
                _isFlatRate = value;
            }
        }

        /// <summary>
        /// Hides every Class 1 item and appends one visible summary time line carrying the flat
        /// fee, then recalculates through SetLineItems. Each call appends another summary line; an
        /// existing one is not replaced.
        /// </summary>
        public void CreateFlatRateSummary(Guid matterId)
        {

            // Runs when there is at least one line item or a positive post-flat-rate total;
            // otherwise nothing changes.
            if (NorleNiaBase.CollectionIsNullOrEmpty(LineItems) == false
                || PostFlatRateFeeTotal > 0)     //If there is at least one line item
            {
                List<LineItemModel> lines = new List<LineItemModel>();

                LineItemModel li = new LineItemModel();

                if (NorleNiaBase.CollectionIsNullOrEmpty(LineItems) == false)
                {

                    foreach (LineItemModel item in LineItems)
                    {
                        // The hidden flag is set on the caller's item objects themselves, since
                        // the list below holds the same references.
                        if (item.Class == 1) item.HideFromInvoice = true;
                    }

                    lines = LineItems.ToList();

                    var lineItemTimes = LineItems.Where(x => x.Class == 1);
                    // With no time items the quantity is 1, so the whole fee goes into the price.
                    if (lineItemTimes.Any())
                    {
                        li.Quantity = lineItemTimes.Sum(a => a.Quantity);
                    }
                    else
                    {
                        li.Quantity = 1;
                    }
                    // Example: time quantities of 2.5 and 1.5 make 4, and a fee total of 1000
                    // gives a price of 250. Quantities summing to zero give a price of 0.
                    li.Price = (li.Quantity != 0) ? PostFlatRateFeeTotal / li.Quantity : 0m;
                }
                else
                {
                    // With no line items at all, the summary is a single unit priced at the whole
                    // fee.
                    li.Quantity = 1;
                    li.Price = PostFlatRateFeeTotal;
                }

                li.Date = NorleNiaBase.ParseDate(this.IssueDate);
                li.Class = 1;
                li.InvoiceId = this.InvoiceId;
                li.Description = PostFlatRateSummary;
                li.LinkedObjectId = matterId;
                li.FlatRateAdjustment = 0;
                li.IsNonBillable = false;
                li.HideFromInvoice = false;
                // Flagged as the summary so subtotal and class totals skip it; the hidden time
                // items underneath still count toward them.
                li.IsFlatRateSummary = true;

                // Total and VendorTotal come from the line item's own calculation methods, called
                // only after all its fields are assigned.
                li.Total = li.CalculateTotal();
                li.VendorTotal = li.CalculateVendorTotal();

                lines.Add(li);

                SetLineItems(lines);

            }

        }
        #endregion

        public bool GeneratingStatement { get; set; }
        public bool GeneratingHistoryBill { get; set; }
        public bool ClientLevelStatement { get; set; }
        public bool IsForPrebillApproval { get; set; }

        public bool PrintDateAndNumberSection { get; set; }

        public bool PrintSubSections { get; set; }

        public bool HidePaymentSection { get; set; }

        [SettingData("Invoice_UseCompactBillOnConsolidated")]
        public bool UseCompactBillOnConsolidated { get; set; }

        public bool SeperateExpense { get; set; }
        

        /// <summary>
        /// Replaces the list, recalculates the cached totals, then regroups, in that order. With
        /// clear set to true the list is emptied afterwards, leaving totals and groups from the
        /// items just given.
        /// </summary>
        public void SetLineItems(List<LineItemModel> lineItems, bool clear = false)
        {
            _lineItems = lineItems;
            // Totals are calculated before grouping, and both before any clearing, so the cached
            // values reflect the items passed in.
            SetLineItemDependentFields();
            GroupLineItems();

            if (clear)
            {
                ClearLineItems();
            }
        }

        [XmlIgnore()]
        public Ledger[] TransactionsForStatement { get; set; }

        /// <summary>
        /// Empties only the list; totals, groups, summary lists and the Time and Expense group
        /// references keep their values.
        /// </summary>
        public void ClearLineItems()
        {
            _lineItems = new List<LineItemModel>();
        }

        /// <summary>
        /// Resets every cached total to zero, then rebuilds them from LineItems and the current
        /// discount and flat-rate settings.
        /// </summary>
        private void SetLineItemDependentFields()
        {
            _SubTotal = decimal.Zero;
            _TaxableTotal = decimal.Zero;
            _NonTaxableTotal = decimal.Zero;
            _TimeTotalAmount = decimal.Zero;
            _ExpenseTotalAmount = decimal.Zero;
            // The LineItems getter turns a null list into an empty one, so this always runs and a
            // null input gives zero totals.
            if (LineItems != null)
            {
                _NonTaxableTotal = LineItems.Where(a => !a.IsTaxable).Sum(a => a.Total);
                _SubTotal = LineItems.Where(a => (!a.IsNonBillable && !a.IsFlatRateSummary)).Sum(a => a.Total);   //Subtotal excludes Non-Billable line items and Flat Rate

                // When the discount exceeds the non-taxable total, it is taken off the subtotal to
                // form the taxable total. Example: subtotal 150, non-taxable 50 and discount 60
                // give 90. Otherwise only taxable items are summed.
                if (DiscountTotal> _NonTaxableTotal && _SubTotal > 0)
                {
                    _TaxableTotal = _SubTotal - DiscountTotal;
                }
                else
                {
                    _TaxableTotal = LineItems.Where(a => a.IsTaxable).Sum(a => a.Total);
                }
                // Class 1 and Class 2 totals leave out the flat-rate summary line but include
                // hidden and non-billable items.
                _TimeTotalAmount = LineItems.Where(a => a.Class == 1 && !a.IsFlatRateSummary).Sum(a => a.Total);
                _ExpenseTotalAmount = LineItems.Where(a => a.Class == 2 && !a.IsFlatRateSummary).Sum(a => a.Total);
            }
            if (isFlatRate)
            {
                // Handle Post Flat Rate Option, sometimes requried for bills where subscription/project has already been consumed
                if (LineItems.Any(a => a.Class == 1 && !a.IsFlatRateSummary) == false)
                {
                    _SubTotal += PostFlatRateFeeTotal;
                    _TimeTotalAmount += PostFlatRateFeeTotal;
                    if (IsFlatRateTaxable)
                    {
                        _TaxableTotal += PostFlatRateFeeTotal;
                    }
                }
            }
        }
        /// <summary>
        /// Sorts by date, then username, then description, and reassigns the list, so totals and
        /// groups are rebuilt in the new order.
        /// </summary>
        public void SortLineItemsPrebillApproval()
        {
            SetLineItems(LineItems.OrderBy(x => x.Date).ThenBy(x => x.Username).ThenBy(x => x.Description).ToList());
        }

        public string BlankCellValue
        {
            get
            {
                if (IsForPrebillApproval)
                {
                    //spacing issue in app on table cell with no content, so making content empty class
                    return "note_empty";
                }
                return "";
            }
        }

        public List<OverPayment> OverPayments { get; set; }

        /// <summary>
        /// NotMapped tells Entity Framework not to map this property to a column; the constructor
        /// starts both values at 0.
        /// </summary>
        [NotMapped]
        public int BillsOption { get; set; }
        [NotMapped]
        public int ObjectType { get; set; }

        public Guid LatestInvoiceId { get; set; }

        public bool IsConsolidatedBill { get; set; }

        public List<ExpenseDocument> ExpenseDocuments { get; set; }
    }
}
