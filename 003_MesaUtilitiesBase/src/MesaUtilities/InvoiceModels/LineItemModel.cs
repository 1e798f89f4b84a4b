/*
 * Models one bill line and turns it into display text for grid columns, along with its computed
 * total. A column is resolved by item type or field id into AdditionalFields, or by property name
 * through reflection. The raw value is then formatted by a declared data type and format string,
 * and falls back to plain string conversion. CalculateTotal and HasActiveTimer derive values from
 * stored properties without writing to them, and Copy gives a shallow clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// One line (time, expense or product entry) of a bill
    /// </summary>
    public class LineItemModel
    {
        public Guid InvoiceId { get; set; }
        public Guid LinkedObjectId { get; set; }
        public string LinkedObjectName { get; set; }
        public string AccountName { get; set; }
        public int Class { get; set; }
        public DateTime Date { get; set; }
        public string Description { get; set; }
        public string Username { get; set; }
        public string ProductName { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Added after Quantity times Price and before rounding in CalculateTotal.
        /// </summary>
        public decimal FlatRateAdjustment { get; set; }
        /// <summary>
        /// Stored, not derived: CalculateTotal never writes it, so callers assign its result here
        /// themselves to keep the two in step.
        /// </summary>
        public decimal Total { get; set; }
        public decimal ActualTotal { get; set; }
        public decimal VendorTotal { get; set; }
        public bool IsTaxable { get; set; }
        public bool IsNonBillable { get; set; }
        public bool HideFromInvoice { get; set; }
        public bool IsFlatRateSummary { get; set; }

        // Remaining Fields: core and custom fields of the billing entry
        public List<BasicField> AdditionalFields { get; set; }

        public string ClassName
        {
            get
            {
                // Any value other than 1 or 2, including the default 0, falls to Product, so an
                // unset Class prints as a product line.
                switch (Class)
                {
                    case 1: { return "Time"; }
                    case 2: { return "Expense"; }
                    default: { return "Product"; }
                }
            }
        }

        /// <summary>
        /// Quantity times price, plus the flat rate adjustment, rounded to cents
        /// </summary>
        public decimal CalculateTotal()
        {
            // Rounds halves away from zero rather than to even: 2.5 × 100.01 = 250.025 gives
            // 250.03 (to-even would give 250.02), and −0.005 gives −0.01.
            return Math.Round(Quantity * Price + FlatRateAdjustment, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The amount of the line owed to the vendor, figured as the total is
        /// </summary>
        public decimal CalculateVendorTotal()
        {
            // Returns exactly CalculateTotal's result, so any change to that formula or its
            // rounding changes the vendor amount too.
            return CalculateTotal();
        }

        public string GetAdditionalField(string fieldId)
        {
            // A null or empty list gives string.Empty, but a list without a match gives null from
            // FirstOrDefault, so callers can receive either.
            if (!AdditionalFields.CollectionIsNullOrEmpty())
            {
                // Null entries are skipped, and when several entries share a field id the first
                // one wins.
                return AdditionalFields.Where(a => a != null && a.FieldId == fieldId).Select(a => a.DisplayValue).FirstOrDefault();
            }
            return string.Empty;
        }

        public string GetAdditionalField(int itemType)
        {
            if (!AdditionalFields.CollectionIsNullOrEmpty())
            {
                // Same lookup keyed on ItemType, with the same first-match rule and the same split
                // between an empty result and a null one.
                return AdditionalFields.Where(a => a != null && a.ItemType == itemType).Select(a => a.DisplayValue).FirstOrDefault();
            }
            return string.Empty;
        }

        /// <summary>
        /// The display value of the line for a column: by the column's item type, field id or property name
        /// </summary>
        public string GetFieldValue(GridColumn column)
        {
            if (column == null)
            {
                return string.Empty;
            }

            // A positive ItemType takes precedence over FieldId, and FieldId over DataField; an
            // ItemType of 0 or less falls through.
            if (column.ItemType > 0)
            {
                // The cast to object selects the formatting overload; without it the display
                // string would bind to the overload that treats its argument as a field name.
                return GetFieldValue((object)GetAdditionalField(column.ItemType), column.DataType, column.Format);
            }
            else if (!string.IsNullOrEmpty(column.FieldId))
            {
                return GetFieldValue((object)GetAdditionalField(column.FieldId), column.DataType, column.Format);
            }
            return GetFieldValue(column.DataField, column.DataType, column.Format);
        }

        public string GetFieldValue(string fieldName, string dataType = null, string format = null)
        {
            if (string.IsNullOrEmpty(fieldName))
            {
                return string.Empty;
            }
            // "Class" returns the text label and skips all formatting.
            if (fieldName == "Class")
            {
                return ClassName;
            }

            // Defaults apply only when no format is given, and then replace any dataType passed
            // in; "Total" with no format becomes Decimal with "C2", so 1234.5 shows as
            // current-culture currency with two decimals.
            if (string.IsNullOrEmpty(format))
            {
                switch (fieldName)
                {
                    case "Date":
                        dataType = "DateTime";
                        format = "d";
                        break;
                    case "Quantity":
                        dataType = "Decimal";
                        format = "F";
                        break;
                    case "Price":
                    case "Total":
                        dataType = "Decimal";
                        format = "C2";
                        break;
                }
            }

            object value = string.Empty;
            // A name containing a colon is taken as an additional field id and looked up in
            // AdditionalFields instead of by reflection.
            if (fieldName.Contains(':'))
            {
                value = GetAdditionalField(fieldName);
            }
            else
            {
                // GetProperty matches public properties by exact, case-sensitive name; an unknown
                // name leaves value as string.Empty.
                var property = typeof(LineItemModel).GetProperty(fieldName);
                if (property != null)
                {
                    value = property.GetValue(this, null);
                }
            }
            return GetFieldValue(value, dataType, format);
        }

        public string GetFieldValue(object value, string dataType, string format)
        {
            // Formatting happens only when both dataType and format are non-empty; otherwise the
            // raw value goes straight to ParseString.
            if (!string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(dataType))
            {
                // Starts true because ParseDate and ParseInteger take it by ref, which needs an
                // assigned variable.
                bool success = true;
                // Only the DateTime, Decimal, Int16 and Int32 type codes are formatted; any other
                // code, or a failed parse, falls through to ParseString.
                switch (Type.GetTypeCode(NorleNiaBase.GetType(dataType)))
                {
                    case TypeCode.DateTime:
                        DateTime date = NorleNiaBase.ParseDate(value, ref success);
                        if (success)
                            return date.ToString(format);
                        break;
                    case TypeCode.Decimal:
                        decimal dec = NorleNiaBase.ParseDecimal(value, out success);
                        if (success)
                            return dec.ToString(format);
                        break;
                    // Int16 values are parsed and formatted as int.
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                        int iNum = NorleNiaBase.ParseInteger(value, ref success);
                        if (success)
                            return iNum.ToString(format);
                        break;
                }
            }
            return NorleNiaBase.ParseString(value);
        }

        // Adjustment (premium or discount) of the line's total, and the codes and timekeeper that e-billing (LEDES) files show
        public decimal Adjustment { get; set; }
        public bool IsFlatRate { get; set; }
        public Guid VendorId { get; set; }
        public string SecondaryCodeName { get; set; }
        public string LocationName { get; set; }
        public string LedesTaskCode { get; set; }
        public string LedesActivityCode { get; set; }
        public string LedesTimeKeeperId { get; set; }
        public string TimekeeperFirstName { get; set; }
        public string TimekeeperLastName { get; set; }
        public string TimekeeperLevel { get; set; }
        public string XmlTimekeeperLevel { get; set; }

        public string ID { get; set; }
        public Guid ProductId { get; set; }
        public Guid User { get; set; }
        public Guid CheckId { get; set; }
        public int? AccountId { get; set; }
        public int InvoicePos { get; set; }
        public decimal ActualQuantity { get; set; }
        public decimal ActualPrice { get; set; }
        /// <summary>
        /// StartTime and EndTime use DateTime.MinValue as "not set", which HasActiveTimer relies
        /// on.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public BillingRateTypes RateType { get; set; }
        public Guid SourceRateTableId { get; set; }

        // The values of the line's grid cells, with the ones the user changed marked
        public List<LineItemGridField> GridFields { get; set; } = new List<LineItemGridField>();

        /// <summary>
        /// A timer runs on the line while it has a start time and no end time
        /// </summary>
        public bool HasActiveTimer()
        {
            // A start of 9:00 with EndTime at MinValue gives true; with both set, or neither set,
            // it gives false.
            return StartTime != DateTime.MinValue && EndTime == DateTime.MinValue;
        }

        public LineItemModel Copy()
        {
            // The clone is shallow, so AdditionalFields and GridFields are the same list objects
            // as the original's, and adding to one adds to the other.
            return (LineItemModel)MemberwiseClone();
        }
    }
}
