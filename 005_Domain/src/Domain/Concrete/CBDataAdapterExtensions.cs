/*
 * Translates between id strings of the form "3:12,4:7" and grid data. Ids become field names by
 * swapping ':' for '_' and ',' for '.', and basic objects and fields are copied into grid rows and
 * row items. An id string can also be split into lookup-type and item-type pairs, returned as a
 * field list or as a dictionary.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Concrete
{
    public static class CBDataAdapterExtensions
    {
        /// <summary>
        /// For example "3:12,4:7" becomes "3_12.4_7"; FieldNameToFieldId turns that back into the
        /// same id only when the id held no '_' or '.' to begin with.
        /// </summary>
        static string FieldIdToFieldName(string fieldId)
        {
            return fieldId.Replace(':', '_').Replace(',', '.');
        }

        static string FieldNameToFieldId(string fieldName)
        {
            return fieldName.Replace('_', ':').Replace('.', ',');
        }

        public static string GetFieldName(this BasicField basicField)
        {
            if (!string.IsNullOrEmpty(basicField.FieldId))
            {
                return FieldIdToFieldName(basicField.FieldId);
            }
            else
            {
                return "" ;
            }                     
        }

        /// <summary>
        /// Prefers the converted FieldId; without one the DataField is returned unchanged, and an
        /// empty string comes back when both are missing.
        /// </summary>
        public static string GetFieldName(this GridColumn gridColumn)
        {
            if (string.IsNullOrEmpty(gridColumn.FieldId))
            {
                if (string.IsNullOrEmpty(gridColumn.DataField))
                {
                    return "";
                }
                return gridColumn.DataField;               
            }
            else
            {
                return FieldIdToFieldName(gridColumn.FieldId);
            }
        }

        public static Models.CBGridRowItem ToCBGridRowItem(this BasicField basicField)
        {
            return new Models.CBGridRowItem
            {
                FieldId = basicField.FieldId,
                FieldName = basicField.GetFieldName(),
                DataValue = basicField.DataValue,
                DisplayValue = basicField.DisplayValue,
                IsUTC = basicField.IsUTC,
                ItemType = basicField.ItemType,
                LookupType = basicField.LookupType
            };
        }

        /// <summary>
        /// Each field becomes one row item, in field order, and every converted row starts with
        /// ChangeStatus 0.
        /// </summary>
        public static Models.CBGridRow ToCBGridRow(this BasicObject basicObject)
        {            
            return new Models.CBGridRow
            {
                ObjectId = basicObject.ObjectId,
                RowItems = basicObject.Fields.Select(f => f.ToCBGridRowItem()).ToList(),
                ChangeStatus = 0
            };
        }

        public static List<Models.CBGridRow> ToCBGridRowList(this List<BasicObject> objects)
        {
            return objects.Select(o => o.ToCBGridRow()).ToList();
        }

        public static List<BasicField> ToBasicFieldList(this string fieldId)
        {
            // IndexOf > 0 drops entries with no colon or with a leading colon; only the first two
            // colon-separated parts are read, so "3:12" yields LookupType 3 and ItemType 12.
            return fieldId.Split(',')
                .Where(id => id.IndexOf(':') > 0)
                .Select(id =>
                {
                    string[] strings = id.Split(':');
                    return new BasicField
                    {
                        LookupType = NorleNiaBase.ParseInteger(strings[0], 0),
                        ItemType = NorleNiaBase.ParseInteger(strings[1], 0)
                    };
                })
                .ToList();
        }

        public static Dictionary<int, int> ToFieldDictionary(this string fieldId)
        {
            // Filters entries the same way as ToBasicFieldList, keyed by the first part;
            // ToDictionary throws when two entries share the same first part, as in "3:1,3:2".
            return fieldId.Split(',')
                .Where(id => id.IndexOf(':') > 0)
                .Select(id => id.Split(':'))
                .ToDictionary(strings => NorleNiaBase.ParseInteger(strings[0], 0),
                    strings => NorleNiaBase.ParseInteger(strings[1], 0)
                );
        }       
    }
}
