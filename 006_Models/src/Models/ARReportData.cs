/*
 * Holds one invoice or payment report line and turns it into grid and print output. ARReportData
 * is filled from a partial data row and chooses the id of its grid row by view mode. ARColumns
 * copies it with two lists of extra columns and flattens it into string dictionaries, either a
 * fixed set or one driven by grid column settings. For printing, ARReportPrintModel holds a tree
 * of sections whose leaves hold rows of string cells. CalculateSubTotals walks that tree
 * depth-first, storing each section's sum in its SubTotalRow and the overall sum in TotalRow, and
 * ARReportPrintRow.GetDisplayValue picks and formats one cell per grid column.
 */
namespace Models
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MesaUtilities;

    /// <summary>
    /// A single report line. UniqueType, MatterAttourney, Timekeeper and AdditionalFields are not
    /// set by InitFromARReportPartialRow, so they keep whatever value they already had.
    /// </summary>
    public class ARReportData
    {
        public Guid UniqueId { get; set; }
        public int UniqueType { get; set; }
        
        public Guid InvoicePaymentId { get; set; }
        public int InvoicePaymentType { get; set; }
        
        public string Originators { get; set; }

        public int DaysDiff { get; set; }

        public decimal Balance { get; set; }
        
        public bool IsPayment { get; set; }
        
        public DateTime RelatedDate { get; set; }

        public string Name { get; set; }
        
        public Guid TimekeeperRowGuid { get; set; }
        
        public string InvoicePaymentName { get; set; }
        
        public Guid ClientId { get; set; }
        
        public string Client { get; set; }
        
        public string MatterAttourney { get; set; }
        
        public string Timekeeper { get; set; }

        public Guid MatterId { get; set; }
        
        public string MatterName { get; set; }

        public List<BasicField> AdditionalFields { get; set; }

        public decimal FeeTotal { get; set; }

        public decimal ExpenseTotal { get; set; }

        public decimal BillTotal { get; set; }

        /// <summary>
        /// Chooses which id identifies this line in the grid. viewMode must not be null, since
        /// Equals is called on it, and it is compared case-sensitively. Any mode other than
        /// "Timekeeper" or "GroupByInvoice" takes the last branch. For example, viewMode "Client"
        /// with showDetails true and isClientGridMatterDetailMode false yields InvoicePaymentId.
        /// With showDetails false, both that branch and "Timekeeper" mode yield UniqueId.
        /// </summary>
        public Guid GetRowId(bool showDetails, string viewMode, bool isClientGridMatterDetailMode) {
            if(viewMode.Equals("Timekeeper")) {
                return showDetails ? TimekeeperRowGuid : UniqueId;
            }
            else if(viewMode.Equals("GroupByInvoice")) {
                // Grouping by invoice uses TimekeeperRowGuid whatever showDetails is.
                return TimekeeperRowGuid;
            }
            else {
                if(showDetails) {
                    return isClientGridMatterDetailMode ? MatterId : InvoicePaymentId;
                }
                else {
                    return UniqueId;
                }
            }
        }

        /// <summary>
        /// Overwrites the shared fields from a partial data row. A null dataPageRow throws
        /// NullReferenceException on the first access.
        /// </summary>
        public void InitFromARReportPartialRow(MesaUtilities.ARReportPartialRow dataPageRow) {
            this.UniqueId = dataPageRow.UniqueId;
            this.InvoicePaymentId = dataPageRow.InvoicePaymentId;
            this.InvoicePaymentType = dataPageRow.InvoicePaymentType;
            this.Originators = dataPageRow.Originators;
            this.Balance = dataPageRow.Balance;
            this.RelatedDate = dataPageRow.RelatedDate;
            this.DaysDiff = dataPageRow.DaysDiff;
            this.IsPayment = dataPageRow.IsPayment;
            // The row's Name lands in InvoicePaymentName, not in Name, which this method leaves
            // unchanged. Likewise the row's Matter becomes MatterName.
            this.InvoicePaymentName = dataPageRow.Name;
            this.TimekeeperRowGuid = dataPageRow.TimekeeperRowGuid;
            this.MatterId = dataPageRow.MatterId;
            this.MatterName = dataPageRow.Matter;
            this.Client = dataPageRow.Client;
            this.ClientId = dataPageRow.ClientId;
            this.FeeTotal = dataPageRow.FeeTotal;
            this.ExpenseTotal = dataPageRow.ExpenseTotal;
            this.BillTotal = dataPageRow.BillTotal;
        }
    }

    public class ARColumns
    {
        /// <summary>
        /// Builds the output form of a line. RelatedDate is renamed InvoicePaymentDate, and both
        /// lists are shared by reference rather than copied. The line's own BasicField list becomes
        /// RequestedFields, while the additionalFields argument becomes AdditionalFields, so the
        /// same property name holds a different list type here than on ARReportData. Balance,
        /// DaysDiff, IsPayment and TimekeeperRowGuid are not carried over.
        /// </summary>
        public ARColumns(ARReportData data, List<ARReportAdditionalColumn> additionalFields)
        {
            this.UniqueId = data.UniqueId;
            this.UniqueType = data.UniqueType;
            this.InvoicePaymentId = data.InvoicePaymentId;
            this.InvoicePaymentType = data.InvoicePaymentType;
            this.Name = data.Name;
            this.InvoicePaymentName = data.InvoicePaymentName;
            this.Originators = data.Originators;
            this.ClientId = data.ClientId;
            this.Client = data.Client;
            this.MatterAttourney = data.MatterAttourney;
            this.Timekeeper = data.Timekeeper;
            this.MatterId = data.MatterId;
            this.MatterName = data.MatterName;
            this.FeeTotal = data.FeeTotal;
            this.ExpenseTotal = data.ExpenseTotal;
            this.BillTotal = data.BillTotal;
            this.InvoicePaymentDate = data.RelatedDate;
            this.RequestedFields = data.AdditionalFields;
            this.AdditionalFields = additionalFields;
        }

        public Guid UniqueId { get; set; }
        public int UniqueType { get; set; }

        public Guid InvoicePaymentId { get; set; }
        public int InvoicePaymentType { get; set; }

        public string Name { get; set; }

        public string InvoicePaymentName { get; set; }

        public string Originators { get; set; }

        public Guid ClientId { get; set; }

        public string Client { get; set; }

        public string MatterAttourney { get; set; }

        public string Timekeeper { get; set; }

        public Guid MatterId { get; set; }

        public string MatterName { get; set; }

        public List<ARReportAdditionalColumn> AdditionalFields { get; set; }
        public List<BasicField> RequestedFields { get; set; }
        public decimal FeeTotal { get; set; }

        public decimal ExpenseTotal { get; set; }

        public decimal BillTotal { get; set; }

        public DateTime InvoicePaymentDate { get; set; }

        /// <summary>
        /// Returns a fixed set of thirteen keys regardless of grid settings. ClientId, Client,
        /// MatterAttourney, Timekeeper and both lists are left out. The date and decimals use their
        /// default ToString and so follow the current culture, and string fields may map to null.
        /// </summary>
        public Dictionary<string, string> ToStringDictionary()
        {
            return new Dictionary<string, string>()
            {
                { "UniqueId", UniqueId.ToString() },
                { "UniqueType", UniqueType.ToString() },
                { "InvoicePaymentId", InvoicePaymentId.ToString() },
                { "InvoicePaymentType", InvoicePaymentType.ToString() },
                { "InvoicePaymentDate", InvoicePaymentDate.ToString() },
                { "Name", Name },
                { "InvoicePaymentName", InvoicePaymentName },
                { "Originators", Originators },
                { "MatterId", MatterId.ToString() },
                { "MatterName", MatterName },
                { "FeeTotal", FeeTotal.ToString() },
                { "ExpenseTotal", ExpenseTotal.ToString() },
                { "BillTotal", BillTotal.ToString() }
            };
        }

        /// <summary>
        /// Emits one entry per grid column whose DataField is recognised, in column order, and
        /// skips unrecognised DataFields without error. Entries are added with Add, so two columns
        /// producing the same key throw ArgumentException, and a null key throws
        /// ArgumentNullException.
        /// </summary>
        public Dictionary<string, string> ToDictionary(ARReportGridSettings gridSettings) {
            Dictionary<string, string> returnValue = new Dictionary<string, string>(gridSettings.Columns.Count);
            foreach(GridColumn column in gridSettings.Columns) {
                switch(column.DataField) {
                    case "UniqueId":
                        returnValue.Add(column.DataField, UniqueId.ToString());
                        break;
                    case "UniqueType":
                        returnValue.Add(column.DataField, UniqueType.ToString());
                        break;
                    case "InvoicePaymentId":
                        returnValue.Add(column.DataField, InvoicePaymentId.ToString());
                        break;
                    case "InvoicePaymentType":
                        returnValue.Add(column.DataField, InvoicePaymentType.ToString());
                        break;
                    case "Name":
                        returnValue.Add(column.DataField, Name);
                        break;
                    case "InvoicePaymentName":
                        returnValue.Add(column.DataField, InvoicePaymentName);
                        break;
                    case "Originators":
                        returnValue.Add(column.DataField, Originators);
                        break;
                    case "MatterAttourney":
                        returnValue.Add(column.DataField, MatterAttourney);
                        break;
                    case "Timekeeper":
                        returnValue.Add(column.DataField, Timekeeper);
                        break;
                    case "Client":
                        returnValue.Add(column.DataField, Client);
                        break;
                    case "MatterId":
                        returnValue.Add(column.DataField, MatterId.ToString());
                        break;
                    case "MatterName":
                        returnValue.Add(column.DataField, MatterName);
                        break;
                    // The three totals are keyed by the column's Label instead of its DataField,
                    // which matches GetDisplayValue reading number columns by Label. A FeeTotal
                    // column labelled "Fees" therefore produces the key "Fees", not "FeeTotal".
                    case "FeeTotal":
                        returnValue.Add(column.Label, FeeTotal.ToString());
                        break;
                    case "ExpenseTotal":
                        returnValue.Add(column.Label, ExpenseTotal.ToString());
                        break;
                    case "BillTotal":
                        returnValue.Add(column.Label, BillTotal.ToString());
                        break;
                    case "InvoicePaymentDate":
                        // With no format on the column, "d" gives the short date pattern of the
                        // current culture.
                        string format = !string.IsNullOrEmpty(column.Format) ? column.Format : "d";
                        returnValue.Add(column.DataField, InvoicePaymentDate.ToString(format));
                        break;
                }
            }
            return returnValue;
        }
    }

    public class ARReportAdditionalColumn
    {
        public string Label { get; set; }
        public decimal Value { get; set; }
        public int MinTime { get; set; }
        public int MaxTime { get; set; }
    }

    public class ARReportPrintModel
    {
        public List<ARReportPrintSection> PrintSections { get; set; }

        public Dictionary<string, decimal> TotalRow { get; set; }

        public ARReportGridSettings ColumnsSettings { get; set; }

        public bool ShowDetails { get; set; }

        public DateTime? AsOfDate { get; set; }

        /// <summary>
        /// Recomputes every section's subtotal and sets TotalRow to their sum. Each key in
        /// numberFieldKeys starts at 0.00, so a key that no row supplies still appears with zero.
        /// Duplicate keys make Add throw ArgumentException, and PrintSections must be non-null.
        /// areRowsPreCalculated is passed down unchanged to every section.
        /// </summary>
        public void CalculateSubTotals(List<string> numberFieldKeys, bool areRowsPreCalculated = false) {
            Dictionary<string, decimal> grandTotals = new Dictionary<string, decimal>();
            foreach(string numberField in numberFieldKeys) {            
                grandTotals.Add(numberField, 0.00m);
            }

            foreach(ARReportPrintSection printSection in this.PrintSections) {
                // Each call also replaces that section's SubTotalRow, so after this loop every
                // section in the tree holds its own subtotal.
                Dictionary<string, decimal> sectionSubTotals = printSection.CalculateSubTotals(numberFieldKeys, areRowsPreCalculated);
                foreach(string numberField in numberFieldKeys) {
                    decimal sectionSubTotal;
                    if(sectionSubTotals.TryGetValue(numberField, out sectionSubTotal)) {
                        decimal grandTotal;
                        if(grandTotals.TryGetValue(numberField, out grandTotal)) {
                            grandTotals[numberField] = grandTotal + sectionSubTotal;
                        }
                        else {
                            grandTotals[numberField] = sectionSubTotal;
                        }
                    }
                }
            }

            // TotalRow is replaced rather than merged, so any previous TotalRow is discarded.
            TotalRow = grandTotals;
        }
    }

    public class ARReportPrintSection
    {
        private string _groupName;
        public string GroupName
        {
            get {
                return this._groupName;
            }
            set {
                // Null or empty names are stored as "None", so an assigned GroupName is never
                // empty. Before any assignment the getter returns null.
                if(!string.IsNullOrEmpty(value)) {
                    this._groupName = value;
                }
                else {
                    this._groupName = "None";
                }
            }
        }

        public Dictionary<string, ARReportPrintSection> SubSections { get; set; }

        public List<ARReportPrintRow> RowsInSection { get; set; }

        public Dictionary<string, decimal> SubTotalRow { get; set; }

        /// <summary>
        /// Starts with empty collections so CalculateSubTotals and GetFirstRowInSection can
        /// enumerate them without null checks, as long as callers do not assign null.
        /// </summary>
        public ARReportPrintSection() {
            this.SubSections = new Dictionary<string, ARReportPrintSection>();
            this.RowsInSection = new List<ARReportPrintRow>();
            this.SubTotalRow = new Dictionary<string, decimal>();
        }

        /// <summary>
        /// Descends through the first entry each SubSections dictionary enumerates until it reaches
        /// a section with no subsections, then returns that section's first row. A section's own
        /// RowsInSection are ignored whenever it has subsections. The result is null if the first
        /// leaf reached has no rows, even when a later subsection does.
        /// </summary>
        public ARReportPrintRow GetFirstRowInSection() {
            ARReportPrintRow returnRow = null;
            if(this.SubSections.Count > 0) {
                returnRow = this.SubSections.First().Value.GetFirstRowInSection();
            }
            else if(this.RowsInSection.Count > 0) {
                returnRow = this.RowsInSection[0];
            }
            return returnRow;
        }

        /// <summary>
        /// Returns and stores this section's totals per key. Subsection totals are added first, by
        /// recursion. Then either the section's existing SubTotalRow (when areRowsPreCalculated is
        /// true) or the parsed values of its own rows are added on top. For example, with key
        /// "Fees", one subsection totalling 5.00 and two rows holding "10.50" and "4.25", the
        /// result is 5.00 + 10.50 + 4.25 = 19.75.
        /// </summary>
        public Dictionary<string, decimal> CalculateSubTotals(List<string> numberFieldKeys, bool areRowsPreCalculated = false) {
            Dictionary<string, decimal> sectionSubTotals = new Dictionary<string, decimal>();
            foreach(string numberField in numberFieldKeys) {
                sectionSubTotals.Add(numberField, 0.00m);
            }

            //get totals from subsections if more subsections still present
            if(this.SubSections.Count > 0) {
                foreach(ARReportPrintSection subSection in this.SubSections.Values) {
                    Dictionary<string, decimal> subSectionTotals = subSection.CalculateSubTotals(numberFieldKeys, areRowsPreCalculated);

                    foreach(string key in numberFieldKeys) {
                        decimal currentTotal, totalToAdd;
                        if(subSectionTotals.TryGetValue(key, out totalToAdd)) {
                            if(sectionSubTotals.TryGetValue(key, out currentTotal)) {
                                sectionSubTotals[key] = currentTotal + totalToAdd;
                            }
                            else {
                                sectionSubTotals[key] = totalToAdd;
                            }
                        }
                    }
                }
            }

            // In this mode the values already in SubTotalRow count as this section's own
            // contribution. They must therefore hold only this section's row totals before the
            // call, because the combined result overwrites them at the end.
            if(areRowsPreCalculated) {
                foreach(string numberField in numberFieldKeys) {
                    decimal rowTotal;
                    if(this.SubTotalRow.TryGetValue(numberField, out rowTotal)) {
                        decimal sectionSubTotal;
                        if(sectionSubTotals.TryGetValue(numberField, out sectionSubTotal)) {
                            sectionSubTotals[numberField] = sectionSubTotal + rowTotal;
                        }
                        else {
                            sectionSubTotals[numberField] = rowTotal;
                        }
                    }
                }
            }
            else {
                //get totals from the rows in this section
                foreach(ARReportPrintRow row in this.RowsInSection) {
                    foreach(string numberField in numberFieldKeys) {
                        string subValue;
                        if(row.ColValues.TryGetValue(numberField, out subValue)) {
                            decimal sectionSubTotal;
                            if(sectionSubTotals.TryGetValue(numberField, out sectionSubTotal)) {
                                // Rows without a key are skipped. decimal.Parse uses the current
                                // culture and throws FormatException on a non-numeric string or
                                // ArgumentNullException on null, which aborts the whole
                                // calculation.
                                sectionSubTotals[numberField] = sectionSubTotal + decimal.Parse(subValue);
                            }
                            else {
                                sectionSubTotals[numberField] = decimal.Parse(subValue);
                            }
                        }
                    }
                }
            }
            
            this.SubTotalRow = sectionSubTotals;
            return this.SubTotalRow;
        }
    }

    public class ARReportPrintRow
    {
        public Dictionary<string, string> ColValues { get; set; }

        public ARReportPrintRow() {
            this.ColValues = new Dictionary<string, string>();        
        }

        /// <summary>
        /// Chooses the text for one cell by checking three cases in order: number columns, then
        /// linkable columns, then plain columns. In the last case a key absent from ColValues
        /// yields an empty string.
        /// </summary>
        public string GetDisplayValue(GridColumn column) {
            string returnValue = string.Empty;

            // A column whose DataField is "NumberField" is read by Label with no ContainsKey
            // check, so that Label must be present or KeyNotFoundException is thrown. A "number"
            // column whose Label is missing falls through to the later cases. Both comparisons are
            // case-sensitive.
            if("NumberField".Equals(column.DataField) || ("number".Equals(column.DataType) && this.ColValues.ContainsKey(column.Label))) {
                returnValue = this.ColValues[column.Label];
            }
            else if(column.Linkable) {
                string nameValue = string.Empty;
                if(this.ColValues.ContainsKey(column.LinkNameProperty)) {
                    nameValue = this.ColValues[column.LinkNameProperty];
                }

                // An absent or empty name shows as "None" and skips the type lookup.
                if(string.IsNullOrEmpty(nameValue)) {
                    returnValue = "None";
                }
                else {
                    string labelPrefix;
                    // The type value must exist under LinkTypeProperty and parse as an integer, or
                    // KeyNotFoundException or FormatException is thrown. Codes 30, 47 and 48 add
                    // the prefixes Invoice, Credit and Payment. For example, type "48" with name
                    // "1042" gives "Payment: 1042", while any other code returns the bare name.
                    switch(int.Parse(this.ColValues[column.LinkTypeProperty])) {
                        case 30:
                            labelPrefix = "Invoice";
                            break;
                        case 47:
                            labelPrefix = "Credit";
                            break;
                        case 48:
                            labelPrefix = "Payment";
                            break;
                        default:
                            labelPrefix = null;
                            break;
                    }

                    if(null != labelPrefix) {
                        nameValue = labelPrefix + ": " + nameValue;
                    }

                    returnValue = nameValue;
                }
            }
            else {
                bool valueRetrieved = false;
                // Columns with a FieldId or a positive ItemType try the Label key first. If that
                // misses, or for any other column, the DataField key is used.
                if(null != column.FieldId || column.ItemType > 0) {
                    //this column retrieves its values from the event/additional query columns
                    //since there are multiple columns in the data results masking under the column name specified for the custom field, this special part is added in to handle that case...
                    if(ColValues.ContainsKey(column.Label)) {
                        returnValue = ColValues[column.Label];
                        valueRetrieved = true;
                    }
                }

                if(!valueRetrieved && ColValues.ContainsKey(column.DataField)) {
                    returnValue = this.ColValues[column.DataField];
                }
            }

            return returnValue;
        }
    }
}
