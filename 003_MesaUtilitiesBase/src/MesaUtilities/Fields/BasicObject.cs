using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    /// <summary>
    /// A CB object with the values of the fields asked for
    /// </summary>
    public class BasicObject : IExportDataRow
    {
        public Guid ObjectId { get; set; }
        public int ObjectType { get; set; }
        public string Name { get; set; }
        public List<BasicField> Fields { get; set; } = new List<BasicField>();

        /// <summary>
        /// The field with the item type (or field id) asked for, or null
        /// </summary>
        public BasicField GetField(int itemType)
        {
            return Fields?.FirstOrDefault(f => f != null && f.ItemType == itemType);
        }

        public BasicField GetField(string fieldId)
        {
            return Fields?.FirstOrDefault(f => f != null && f.FieldId == fieldId);
        }

        public string GetDataValue(int itemType)
        {
            return GetField(itemType)?.DataValue;
        }

        public string GetDataValue(string fieldId)
        {
            return GetField(fieldId)?.DataValue;
        }

        public string GetDisplayValue(int itemType)
        {
            return GetField(itemType)?.DisplayValue;
        }

        public string GetDisplayValue(string fieldId)
        {
            return GetField(fieldId)?.DisplayValue;
        }

        List<IExportDataCell> IExportDataRow.Fields => Fields?.Cast<IExportDataCell>().ToList();
    }
}
