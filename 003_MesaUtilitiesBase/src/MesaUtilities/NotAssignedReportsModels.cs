/*
 * Defines filters and row shapes for several reports: timekeeper analysis, monthly productivity,
 * time entries, billing realization, calendar, time-entry approval and prebill line items. Filter
 * constructors clear the nullable ids and dates and seed default numeric type and field ids.
 * TimeEntriesApprovalLine is the one type with behavior: for a grid column it resolves a value,
 * either from an additional field or from one of its own properties by reflection, and then
 * formats it by data type. Class is shown as a label for display but as its number for sorting.
 */
using System;
using System.Linq;

namespace MesaUtilities
{
    public class TimekeeperAnalysisFilter
    {
        /// <summary>
        /// Leaves company, dates and posted flag null but starts userIds as an empty string rather
        /// than null; clientFieldId and companyName keep their defaults of 0 and null.
        /// </summary>
        public TimekeeperAnalysisFilter()
        {
            this.companyId = null;
            this.dateStart = null;
            this.dateEnd = null;
            this.postedFilter = null;
            this.userIds = string.Empty;
        }

        public Nullable<Guid> companyId { get; set; }
        public string companyName { get; set; }
        public Nullable<DateTime> dateStart { get; set; }
        public Nullable<DateTime> dateEnd { get; set; }
        public int clientFieldId { get; set; }
        public Nullable<bool> postedFilter { get; set; }
        public string userIds { get; set; }
    }

    /// <summary>
    /// One row per user and category, with a decimal for each month from Jan to Dec.
    /// </summary>
    public class MonthlyProductivityLine
    {
        public System.Nullable<Guid> UserId { get; set; }
        public string UserName { get; set; }
        public string Category { get; set; }
        public decimal Jan { get; set; }
        public decimal Feb { get; set; }
        public decimal Mar { get; set; }
        public decimal Apr { get; set; }
        public decimal May { get; set; }
        public decimal Jun { get; set; }
        public decimal Jul { get; set; }
        public decimal Aug { get; set; }
        public decimal Sep { get; set; }
        public decimal Oct { get; set; }
        public decimal Nov { get; set; }
        public decimal Dec { get; set; }
        /// <summary>
        /// Total is stored, not computed from the twelve months, so nothing here keeps it equal to
        /// their sum.
        /// </summary>
        public decimal Total { get; set; }
    }

    public class MonthlyProductivityFilter
    {
        /// <summary>
        /// Clears only the two ids; year stays null and is held as text rather than as a number.
        /// </summary>
        public MonthlyProductivityFilter()
        {
            this.companyId = null;
            this.userId = null;
        }

        public Nullable<Guid> companyId { get; set; }
        public Nullable<Guid> userId { get; set; }
        public string companyName { get; set; }
        public string userName { get; set; }
        public string year { get; set; }
        public int clientFieldId { get; set; }
    }


    public class TimeEntriesReportLine
    {
        public string ClientName { get; set; }
        public Nullable<Guid> ClientId { get; set; }
        public string RespAttyName { get; set; }
        public Nullable<Guid> RespAttyId { get; set; }
        public Nullable<int> ClientObjectType { get; set; }
        /// <summary>
        /// billableObjectId and billingEntryId are plain Guids, so unlike the nullable ids around
        /// them they default to Guid.Empty rather than null.
        /// </summary>
        public Guid billableObjectId { get; set; }
        public string billableObjectName { get; set; }
        public Nullable<System.DateTime> billingEntryDate { get; set; }
        public Guid billingEntryId { get; set; }
        public Nullable<int> billingEntrySubType { get; set; }
        public string billingEntryName { get; set; }
        public string InvoiceName { get; set; }
        public Nullable<Guid> InvoiceId { get; set; }
        public Nullable<int> FlatFeeArrangementId { get; set; }
        public string InvoiceStatus { get; set; }
        public string billingEntryDescription { get; set; }
        public string billingProductName { get; set; }
        public Nullable<bool> billingEntryIsNonBillable { get; set; }
        public Nullable<System.Guid> billingEntryUserId { get; set; }
        public string billingEntryUserName { get; set; }
        public Nullable<System.DateTime> billingStartTime { get; set; }
        public Nullable<System.DateTime> billingEndTime { get; set; }
        public Nullable<decimal> billingQuantity { get; set; }
        public Nullable<decimal> billingPrice { get; set; }
        public Nullable<decimal> actualQuantity { get; set; }
        public Nullable<decimal> creditQuantity { get; set; }
        public Nullable<bool> billingEntryIsFlatRate { get; set; }
        public Nullable<decimal> billingEntryAmount { get; set; }
        public Nullable<bool> billingEntryIsTaxable { get; set; }
    }

    /// <summary>
    /// Row for the billing realization report: client, responsible party and billable object, plus
    /// two string arrays.
    /// </summary>
    public class BillingRealizationReportLine
    {
        public string ClientName { get; set; }
        public Nullable<Guid> ClientId { get; set; }
        public Nullable<int> ClientObjectType { get; set; }

        public string responsibleName { get; set; }
        public Nullable<Guid> responsibleId { get; set; }
        public Nullable<int> responsibleObjectType { get; set; }

        public Guid billableObjectId { get; set; }
        public string billableObjectName { get; set; }


        /// <summary>
        /// The two arrays are independent; nothing here sizes them or keeps their lengths equal.
        /// </summary>
        public string[] monthlyBillingDates { get; set; }
        public string[] monthlyHeaders { get; set; }

        
    }

    /// <summary>
    /// Holds appointment times both as DateTime values and as preformatted strings (startStr,
    /// endStr, appointmentDateString); the class derives neither from the other, so whoever fills
    /// it must keep them consistent.
    /// </summary>
    public class CalendarReportLine
    {
        public DateTime appointmentDate { get; set; }

        public DateTime appointmentStartTime { get; set; }

        public DateTime appointmentEndTime { get; set; }

        public DateTime appointmentStartDate { get; set; }

        public DateTime appointmentOrigStartDate { get; set; }

        public string appointmentName { get; set; }

        public string scheduledUsers { get; set; }

        public string appointmentDescription { get; set; }

        public string appointmentLocation { get; set; }

        public string appointmentNotes { get; set; }

        public string appointmentDateString { get; set; }

        public string matterName { get; set; }

        public string matterNumber { get; set; }

        public string appointmentType { get; set; }

        public string appointmentCourt { get; set; }

        public string appointmentCourtAddress { get; set; }

        public string indexNumber { get; set; }

        public string assignedJudge { get; set; }

        public string appointmentVenue { get; set; }

        public string pltCounsel { get; set; }

        public string pltCounselPhone { get; set; }

        public string claimsRep { get; set; }

        public string claimsRepPhone { get; set; }

        /// <summary>
        /// allDayEvent is a plain flag beside the times; this class does not adjust start or end
        /// times for it.
        /// </summary>
        public bool allDayEvent { get; set; }
        public string startStr { get; set; }

        public string endStr { get; set; }

        public DateTime startTime { get; set; }

        public DateTime endTime { get; set; }
        public string roomNumber { get; set; }
    }

    public class TimeEntriesReportFilter
    {
        /// <summary>
        /// Clears every id and date, then seeds numeric defaults and turns grouping on; callers
        /// that need other field ids must overwrite them after construction.
        /// </summary>
        public TimeEntriesReportFilter()
        {

            this.clientId = null;
            this.userId = null;
            this.respAttyId = null;
            this.entryDateStart = null;
            this.entryDateEnd = null;
            this.billingObjectId = null;

            // These integers are default type and field ids, used as given; isBilled, isBillable
            // and billableObjectLookupField stay null.
            this.billableObjectType = 1001;
            this.billableObjectClientFieldId = 1025;
            this.invoice_StatusFieldId = 1000183;
            this.billableObject_RespAttyFieldId = 1055;
            this.isGrouped = true;
        }

        public Nullable<Guid> clientId { get; set; }
        public string clientName { get; set; }
        public Nullable<Guid> userId { get; set; }
        public string userName { get; set; }
        public Nullable<Guid> respAttyId { get; set; }
        public string respAttyName { get; set; }
        public Nullable<Guid> billingObjectId { get; set; }
        public string billingObjectName { get; set; }
        public Nullable<DateTime> entryDateStart { get; set; }
        public Nullable<DateTime> entryDateEnd { get; set; }
        public Nullable<int> billableObjectType { get; set; }
        public string billableObjectTypePluralName { get; set; }
        public string billableObjectTypeSingularName { get; set; }
        public Nullable<int> billableObjectLookupField { get; set; }
        public Nullable<int> billableObjectClientFieldId { get; set; }
        public Nullable<int> invoice_StatusFieldId { get; set; }
        public Nullable<int> billableObject_RespAttyFieldId { get; set; }
        public Nullable<int> isBilled { get; set; }
        public Nullable<int> isBillable { get; set; }
        public bool isGrouped { get; set; }
    }

    public class BillingRealizationReportFilter
    {
        /// <summary>
        /// Follows the same pattern as the time entries filter but has no invoice status or
        /// responsible-attorney ids; dateRangeString starts empty rather than null.
        /// </summary>
        public BillingRealizationReportFilter()
        {

            this.clientId = null;
            this.userId = null;
            this.entryDateStart = null;
            this.entryDateEnd = null;
            this.dateRangeString = string.Empty;
            this.billingObjectId = null;

            this.billableObjectType = 1001;
            this.billableObjectClientFieldId = 1025;
        }

        public Nullable<Guid> clientId { get; set; }
        public string clientName { get; set; }
        public Nullable<Guid> userId { get; set; }
        public string userName { get; set; }
        public Nullable<Guid> billingObjectId { get; set; }
        public string billingObjectName { get; set; }
        public Nullable<DateTime> entryDateStart { get; set; }
        public Nullable<DateTime> entryDateEnd { get; set; }
        public string dateRangeString { get; set; }
        public Nullable<int> billableObjectType { get; set; }
        public string billableObjectTypePluralName { get; set; }
        public string billableObjectTypeSingularName { get; set; }
        public Nullable<int> billableObjectLookupField { get; set; }
        public Nullable<int> billableObjectClientFieldId { get; set; }
    }

    public class CalendarReportFilter
    {
        public CalendarReportFilter()
        {

            this.clientId = null;
            // Here userIds starts null, while TimekeeperAnalysisFilter starts it empty, so readers
            // of both must handle either.
            this.userIds = null;
            this.activityDateStart = null;
            this.activityDateEnd = null;
            this.dateRangeString = string.Empty;
            this.billingObjectId = null;

            this.billableObjectType = 1001;
            // The client field default differs from the 1025 seeded by the other filters, and this
            // filter adds its own activity lookup field id.
            this.billableObjectClientFieldId = 1000022;
            this.activityBillableObjectLookupField = 1000066;
        }

        public Nullable<Guid> clientId { get; set; }
        public string clientName { get; set; }
        public string userIds { get; set; }
        public string userNames { get; set; }
        public Nullable<Guid> billingObjectId { get; set; }
        public string billingObjectName { get; set; }

        public Nullable<DateTime> activityDateStart { get; set; }
        public Nullable<DateTime> activityDateEnd { get; set; }

        /// <summary>
        /// The UTC dates and timedifference are not set by the constructor and stay null until
        /// assigned.
        /// </summary>
        public Nullable<DateTime> activityDateStartUTC { get; set; }
        public Nullable<DateTime> activityDateEndUTC { get; set; }
 
        public string dateRangeString { get; set; }
        public string subTypes { get; set; }
        public Nullable<int> billableObjectType { get; set; }
        public string billableObjectTypePluralName { get; set; }
        public string billableObjectTypeSingularName { get; set; }
        public Nullable<int> activityBillableObjectLookupField { get; set; }
        public Nullable<int> billableObjectClientFieldId { get; set; }
        public Nullable<int> timedifference { get; set; }
    }

    /// <summary>
    /// Row for time-entry approval holding entry, invoice, code and amount data, plus
    /// AdditionalFields for extra values keyed by FieldId; its GetFieldValue overloads let a grid
    /// fetch and format any column by name, item type or column definition.
    /// </summary>
    public class TimeEntriesApprovalLine
    {
        public string ClientName { get; set; }
        public Nullable<Guid> ClientId { get; set; }
        public Nullable<int> ClientObjectType { get; set; }
        public Guid billableObjectId { get; set; }
        public string billableObjectName { get; set; }
        public Nullable<System.DateTime> billingEntryDate { get; set; }
        public Guid billingEntryId { get; set; }
        public Nullable<int> billingEntrySubType { get; set; }
        public string billingEntryName { get; set; }
        public string InvoiceName { get; set; }
        public Nullable<Guid> InvoiceId { get; set; }
        public string InvoiceStatus { get; set; }
        public string billingEntryDescription { get; set; }
        public string billingProductName { get; set; }
        public Nullable<bool> billingEntryIsNonBillable { get; set; }
        public Nullable<System.Guid> billingEntryUserId { get; set; }
        public string billingEntryUserName { get; set; }
        public Nullable<System.DateTime> billingStartTime { get; set; }
        public Nullable<System.DateTime> billingEndTime { get; set; }
        /// <summary>
        /// billingQuantity, billingQuantityReport and billingActual are separate stored values;
        /// nothing in this class relates them.
        /// </summary>
        public Nullable<decimal> billingQuantity { get; set; }
        public Nullable<decimal> billingQuantityReport { get; set; }
        public Nullable<decimal> billingActual { get; set; }
        public Nullable<decimal> billingPrice { get; set; }
        public Nullable<bool> billingEntryIsFlatRate { get; set; }
        public Nullable<decimal> billingEntryAmount { get; set; }
        public Nullable<bool> billingEntryIsTaxable { get; set; }

        public Nullable<bool> billingEntryIsHidden { get; set; }
        public string billingEntryApprovedBy { get; set; }
        public Nullable<Guid> billingPrimaryCodeId { get; set; }
        public string billingPrimaryCodeName { get; set; }
        /// <summary>
        /// The code subtypes are non-nullable ints, so a row without a code reads as 0.
        /// </summary>
        public int billingPrimaryCodeSubtype { get; set; }
        public Nullable<Guid> billingSecondaryCodeId { get; set; }
        public string billingSecondaryCodeName { get; set; }
        public int billingSecondaryCodeSubtype { get; set; }
        public Nullable<Guid> billingLocationCodeId { get; set; }
        public string billingLocationCodeName { get; set; }
        public int billingLocationCodeSubtype { get; set; }
        public Nullable<decimal> creditQuantity { get; set; }
        public int rowCount { get; set; }
        public int billingInvoicePos { get; set; }

        public System.Collections.Generic.List<BasicField> AdditionalFields { get; set; }

        public int LocationCodeClass { get; set; }

        /// <summary>
        /// Returns the DisplayValue of the first non-null additional field whose FieldId equals the
        /// number's decimal text, e.g. 1055 matches "1055". It gives null when the list has entries
        /// but none match, and an empty string when CollectionIsNullOrEmpty reports the list empty.
        /// </summary>
        public string GetAdditionalField(int fieldId)
        {
            if (!AdditionalFields.CollectionIsNullOrEmpty())
            {
                return AdditionalFields.Where(a => a != null && a.FieldId==fieldId.ToString()).Select(a => a.DisplayValue).FirstOrDefault();
            }
            return string.Empty;
        }

        /// <summary>
        /// Dispatches on the column: a positive ItemType looks up an additional field by number,
        /// otherwise a non-empty FieldId is used as a field name, otherwise DataField is. The
        /// column's DataType and Format are passed through in each case, and a null column gives an
        /// empty string.
        /// </summary>
        public string GetFieldValue(GridColumn column)
        {
            if (column == null)
            {
                return string.Empty;
            }

            if (column.ItemType > 0)
            {
                return GetFieldValue(column.ItemType, column.DataType, column.Format);
            }
            else if (!string.IsNullOrEmpty(column.FieldId))
            {
                return GetFieldValue(column.FieldId, column.DataType, column.Format);
            }
            else
            {
                return GetFieldValue(column.DataField, column.DataType, column.Format);
            }
        }

        public int Class { get; set; }

        /// <summary>
        /// Maps Class to a label: 1 is Time, 2 is Expense, and every other value, including the
        /// default 0, is Product.
        /// </summary>
        public string ClassName
        {
            get
            {
                switch (Class)
                {
                    case 1: { return "Time"; }
                    case 2: { return "Expense"; }
                    default: { return "Product"; }
                }
            }
        }

        /// <summary>
        /// Matches GetFieldValue except for the Class column, which returns the number (e.g. "2")
        /// instead of "Expense", so rows sort by class code rather than alphabetically by label.
        /// </summary>
        public string GetFieldValueForSorting(GridColumn column)
        {
            if (column == null)
            {
                return string.Empty;
            }

            if (column.DataField == "Class")
            {
                return Class.ToString();
            }


            return GetFieldValue(column);
        }

        /// <summary>
        /// Passes no data type or format, so the name-based defaults in the next overload decide
        /// the formatting.
        /// </summary>
        public string GetFieldValue(string fieldName)
        {
            return GetFieldValue(fieldName, string.Empty, string.Empty);
        }
        /// <summary>
        /// Resolves a named value and then formats it; a null or empty name gives an empty string.
        /// </summary>
        public string GetFieldValue(string fieldName, string dataType, string format)
        {
            if (string.IsNullOrEmpty(fieldName))
            {
                return string.Empty;
            }

            // Applies only when no format is given: Date becomes a short date, Quantity and
            // ActualQuantity become fixed-point, and Price and Total become two-decimal currency.
            // These cases also replace any dataType that was passed in.
            if (string.IsNullOrEmpty(format))
            {
                switch (fieldName)
                {
                    case "Date":
                        {
                            dataType = "DateTime";
                            format = "d";
                            break;
                        }
                    case "Quantity":
                    case "ActualQuantity":
                        {
                            dataType = "Decimal";
                            format = "F";
                            break;
                        }
                    case "Price":
                    case "Total":
                        {
                            dataType = "Decimal";
                            format = "C2";
                            break;
                        }
                }
            }

            // Starts as an empty string, so a name that matches nothing formats to empty rather
            // than null.
            object value = string.Empty;

            // A name containing a colon is treated as an additional-field id and matched exactly
            // against FieldId. If there are no additional fields, such a name falls through to the
            // property lookup, which finds nothing, and the value stays empty.
            if ((fieldName.Contains(':') && !AdditionalFields.CollectionIsNullOrEmpty()))
            {
                var fld = AdditionalFields.FirstOrDefault(f => f.FieldId == fieldName);
                if (fld!=null)
                {
                    value = fld.DisplayValue;
                }
            }
            else
            {
                // Any other name is read by reflection from the public property with exactly that
                // name, e.g. "billingEntryAmount"; an unknown name leaves the value empty.
                var obj = this.GetType().GetProperty(fieldName);
                if (obj != null)
                {
                    value = obj.GetValue(this, null);
                }
            }

            // Class is checked after the lookup and returns the ClassName label without
            // formatting, e.g. Class 2 gives "Expense".
            if (fieldName == "Class")
            {
                return this.ClassName;
            }

            return GetFieldValue(value, dataType, format);
            
        }

        public string GetFieldValue(int itemType)
        {
            return GetFieldValue(itemType, string.Empty, string.Empty);
        }
        /// <summary>
        /// Looks up the item type through GetAdditionalField and formats the result; with empty
        /// dataType and format the value falls back to its plain text.
        /// </summary>
        public string GetFieldValue(int itemType, string dataType, string format)
        {
            object value = GetAdditionalField(itemType);
            return GetFieldValue(value, dataType, format);
        }

        public string GetFieldValue(object value, string dataType, string format)
        {
            // Fills a missing format from the data type name: DateTime gets "d", Decimal gets
            // "C2", Int32 gets "N0"; other types keep no format.
            if (string.IsNullOrEmpty(format))
            {
                if (dataType.StringsAreEqual("DateTime"))
                {
                    format = "d";
                }
                else if (dataType.StringsAreEqual("Decimal"))
                {
                    format = "C2";
                }
                else if (dataType.StringsAreEqual("Int32"))
                {
                    format = "N0";
                }
            }

            // Typed formatting runs only when both a format and a data type are present; otherwise
            // the value goes straight to ParseString.
            if (!string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(dataType))
            {
                bool success = true;
                // Turns the data type name into a Type through NorleNiaBase.GetType and then into
                // a TypeCode. Only DateTime, Decimal, Double, Int16 and Int32 are formatted here,
                // and Int16 is parsed as an int.
                TypeCode typ = Type.GetTypeCode(NorleNiaBase.GetType(dataType));
                switch(typ)
                {
                    case TypeCode.DateTime:
                        {
                            DateTime dp = value.ParseDate(ref success);
                            if (success)
                            {
                                return dp.ToString(format);
                            }
                            break;
                        }
                    // For example, value 1234.5 with "Decimal" and "C2" gives "$1,234.50" under an
                    // en-US culture, because decimal.ToString uses the current culture.
                    case TypeCode.Decimal:
                        {
                            decimal dp = value.ParseDecimal(out success);
                            if (success)
                            {
                                return dp.ToString(format);
                            }
                            break;
                        }
                    case TypeCode.Double:
                        {
                            double dp = value.ParseDouble(out success, false);
                            if (success)
                            {
                                return dp.ToString(format);
                            }
                            break;
                        }
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                        {
                            int dp = value.ParseInteger(ref success);
                            if (success)
                            {
                                return dp.ToString(format);
                            }
                            break;
                        }
                }
                
            }
            
            // Reached when parsing fails, when the type code is not handled, or when format or
            // data type is empty, so the value is returned as text without formatting.
            return value.ParseString(false);
        }
    }

    /// <summary>
    /// Filter for the time-entry approval screen; it adds responsible-attorney selection, panel
    /// tab, sorting and paging settings to the usual client, user and date fields.
    /// </summary>
    public class TimeEntriesApprovalFilter
    {
        public TimeEntriesApprovalFilter()
        {

            this.clientId = null;
            this.userId = null;
            this.entryDateStart = null;
            this.entryDateEnd = null;
            this.billingObjectId = null;
            this.dateRangeString = string.Empty;

            this.billableObjectType = 1001;
            this.billableObjectClientFieldId = 1025;
            this.invoice_StatusFieldId = 1000183;
            // Seeds no responsible-attorney field id, unlike the time entries report filter;
            // pageSize, gridPage and panelTab stay 0 and sortAsc stays null.
            this.isGrouped = true;
        }

        public Nullable<Guid> clientId { get; set; }
        public string clientName { get; set; }
        public Nullable<Guid> userId { get; set; }
        public string userName { get; set; }
        public Nullable<Guid> billingObjectId { get; set; }
        public string billingObjectName { get; set; }
        public Nullable<DateTime> entryDateStart { get; set; }
        public Nullable<DateTime> entryDateEnd { get; set; }
        public string dateRangeString { get; set; }
        public string dateRangeSettings { get; set; }

        public Nullable<int> billableObjectType { get; set; }
        public string billableObjectTypePluralName { get; set; }
        public string billableObjectTypeSingularName { get; set; }
        public Nullable<int> billableObjectLookupField { get; set; }
        public Nullable<int> billableObjectClientFieldId { get; set; }
        public Nullable<int> invoice_StatusFieldId { get; set; }
        public Nullable<int> isBilled { get; set; }
        public Nullable<int> isBillable { get; set; }
        public bool isGrouped { get; set; }
        public int panelTab { get; set; }
        public Nullable<Guid> responsAttId { get; set; }
        public string responsAttName { get; set; }
        public int responsAttType { get; set; }
        public string sortMode { get; set; }
        public Nullable<bool> sortAsc { get; set; }
        public int pageSize { get; set; }
        public int gridPage { get; set; }
    }

    /// <summary>
    /// Filter for one invoice's line items; only the three type and field ids get defaults, and
    /// invoiceId stays Guid.Empty until set.
    /// </summary>
    public class PrebillApprovalLineItemFilter
    {
        public PrebillApprovalLineItemFilter()
        {
            this.billableObjectType = 1001;
            this.billableObjectClientFieldId = 1025;
            this.invoice_StatusFieldId = 1000183;
        }

        public Nullable<int> billableObjectType { get; set; }
        public string billableObjectTypePluralName { get; set; }
        public string billableObjectTypeSingularName { get; set; }
        public Nullable<int> billableObjectLookupField { get; set; }
        public Nullable<int> billableObjectClientFieldId { get; set; }
        public Nullable<int> invoice_StatusFieldId { get; set; }
        public Guid invoiceId { get; set; }
        /// <summary>
        /// Initialized to false rather than null, so it reads false unless a caller changes it.
        /// </summary>
        public Nullable<bool> showBothTimeAndExpenseEntries { get; set; } = false;
    }
}
