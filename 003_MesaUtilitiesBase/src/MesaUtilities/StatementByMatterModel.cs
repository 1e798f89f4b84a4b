/*
 * Holds a statement row for one matter-level billable item, with its client, invoice balance and
 * last statement details, plus field lookup and value formatting members. Item-type lookups search
 * Fields only for types below 100, then AdditionalFields, while id lookups search both lists in
 * order. GetFieldValue applies default formats for DateTime, Decimal and Int32 and otherwise falls
 * back to ParseString. MatterStatementBillingSettings carries the run's filter values and turns
 * its date range into a string through DateRangeSettings.
 */
using MesaUtilities.EntityFramework;
using System;
using System.Collections.Generic;
using System.Data.Entity.SqlServer;
using System.Linq;

namespace MesaUtilities
{
    /// <summary>
    /// Statement summary row; the lookups below read only its three lists, never the summary
    /// properties.
    /// </summary>
    public class MatterStatementBillableObject
    {
        public Guid ObjectId { get; set; }
        public Int32 ObjectType { get; set; }
        public string Name { get; set; }
        public decimal InvoiceBalance { get; set; }
        public Guid ClientId { get; set; }
        public string ClientName { get; set; }
        public Guid LastStatementId { get; set; }
        public string LastStatementDate { get; set; }
        public string LastStatementPdf { get; set; }
        public Int32 LastStatementType { get; set; }
        public List<BasicField> Fields { get; set; }
        public List<BasicField> AdditionalFields { get; set; }
        public List<FieldInformation> FieldInformation { get; set; }

        /// <summary>
        /// Lists start empty, so lookups on a fresh row return null instead of failing.
        /// </summary>
        public MatterStatementBillableObject()
        {
            Fields = new List<BasicField>();
            AdditionalFields = new List<BasicField>();
            FieldInformation = new List<FieldInformation>();
        }

        /// <summary>
        /// First match wins. An item type below 100 found in Fields hides a same-typed entry in
        /// AdditionalFields, and a type of 100 or more is never looked for in Fields.
        /// </summary>
        public BasicField GetField(Int32 itemType)
        {
            if (itemType < 100)
            {
                if (!NorleNiaBase.CollectionIsNullOrEmpty(Fields))
                {
                    BasicField field;
                    for (int i = 0; i < Fields.Count; i++)
                    {
                        field = Fields[i];
                        if (field.ItemType == itemType)
                        {
                            return field;
                        }
                    }
                }
            }
            if (!NorleNiaBase.CollectionIsNullOrEmpty(AdditionalFields))
            {
                BasicField field;
                for (int i = 0; i < AdditionalFields.Count; i++)
                {
                    field = AdditionalFields[i];
                    if (field.ItemType == itemType)
                    {
                        return field;
                    }
                }
            }
            return null;
        }

        public string GetDisplayValue(Int32 itemType)
        {
            BasicField field = GetField(itemType);
            if (field != null)
                return field.DisplayValue;
            else
                return null;
        }

        public string GetDataValue(Int32 itemType)
        {
            BasicField field = GetField(itemType);
            if (field != null)
                return field.DataValue;
            else
                return null;
        }

        /// <summary>
        /// Null or empty ids return null at once; otherwise ids are compared case-sensitively,
        /// Fields before AdditionalFields.
        /// </summary>
        public BasicField GetField(string fieldId)
        {
            if (!string.IsNullOrEmpty(fieldId))
            {
                BasicField field;
                if (!NorleNiaBase.CollectionIsNullOrEmpty(Fields))
                {
                    for (int i = 0; i < Fields.Count; i++)
                    {
                        field = Fields[i];
                        if (field.FieldId == fieldId)
                        {
                            return field;
                        }
                    }
                }
                if (!NorleNiaBase.CollectionIsNullOrEmpty(AdditionalFields))
                {
                    for (int i = 0; i < AdditionalFields.Count; i++)
                    {
                        field = AdditionalFields[i];
                        if (field.FieldId == fieldId)
                        {
                            return field;
                        }
                    }
                }
            }
            return null;
        }

        public string GetDisplayValue(string fieldId)
        {
            BasicField field = GetField(fieldId);
            if (field != null)
                return field.DisplayValue;
            else
                return null;
        }

        public string GetDataValue(string fieldId)
        {
            BasicField field = GetField(fieldId);
            if (field != null)
                return field.DataValue;
            else
                return null;
        }

        /// <summary>
        /// No 100 cutoff here; returns the first FieldInformation entry with that item type, or
        /// null when none matches or the list is null or empty.
        /// </summary>
        public FieldInformation GetFieldInfo(Int32 itemType)
        {
            if (!NorleNiaBase.CollectionIsNullOrEmpty(FieldInformation))
            {
                return FieldInformation.FirstOrDefault(field => field.ItemType == itemType);
            }
            return null;
        }

        /// <summary>
        /// A null fieldId is not rejected here and matches the first entry whose FieldId is null.
        /// </summary>
        public FieldInformation GetFieldInfo(string fieldId)
        {
            if (!NorleNiaBase.CollectionIsNullOrEmpty(FieldInformation))
            {
                return FieldInformation.FirstOrDefault(field => field.FieldId == fieldId);
            }
            return null;
        }

        /// <summary>
        /// An empty format becomes d, C2 or N0 for DateTime, Decimal and Int32. A value that fails
        /// to parse, or a type outside the switch, comes back through ParseString. Example: value
        /// 4200 with dataType Int32 and no format gives 4,200 under en-US.
        /// </summary>
        public string GetFieldValue(object value, string dataType, string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                // use some default formats
                if (NorleNiaBase.StringsAreEqual(dataType, "DateTime"))
                {
                    format = "d";
                }
                else if (NorleNiaBase.StringsAreEqual(dataType, "Decimal"))
                {
                    format = "C2";
                }
                else if (NorleNiaBase.StringsAreEqual(dataType, "Int32"))
                {
                    format = "N0";
                }
            }
            if (!string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(dataType))
            {
                // Needs an initial value because the date and integer parsers take it by ref.
                bool success = true;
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
                    case TypeCode.Double:
                        double doub = NorleNiaBase.ParseDouble(value, out success);
                        if (success)
                            return doub.ToString(format);
                        break;
                    // Int16 values are parsed and formatted as int.
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                        int iNum = NorleNiaBase.ParseInteger(value, ref success);
                        if (success)
                            return iNum.ToString(format);
                        break;
                    default:
                        break;
                }
            }
            return NorleNiaBase.ParseString(value);
        }
    }

    /// <summary>
    /// Filter values for a matter statement run. Unlike BillsFilterSettings, the constructor does
    /// not create DateRange, so it stays null until it is set, deserialized or serialized.
    /// </summary>
    public class MatterStatementBillingSettings
    {
        public string Name { get; set; }
        public int QueryId { get; set; }
        public Guid? ClientId { get; set; }
        public Guid? BillableId { get; set; }
        public bool IncludeNoBalance { get; set; }
        public int SettingsId { get; set; }
        public DateRangeSettings DateRange { get; set; }

        /// <summary>
        /// Replaces a null DateRange with a new default instance and keeps it on the object before
        /// serializing.
        /// </summary>
        public string SerializeDateRange()
        {
            if (DateRange == null)
            {
                DateRange = new DateRangeSettings();
            }
            return DateRange.Serialize();
        }

        /// <summary>
        /// Overwrites DateRange with whatever DateRangeSettings.Deserialize returns for the text.
        /// </summary>
        public void DeserializeDateRange(string xml)
        {
            DateRange = DateRangeSettings.Deserialize(xml);
        }

        public MatterStatementBillingSettings()
        {
            // Only QueryId gets -1; SettingsId keeps its default of 0.
            QueryId = -1;
        }
    }
}
