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
        public List<BasicField> Fields { get; set; }

        /// <summary>The stored value of a field asked for by its item type ("" when it was not returned)</summary>
        public string GetDataValue(int itemType)
        {
            return Fields?.FirstOrDefault(f => f != null && f.ItemType == itemType)?.DataValue ?? string.Empty;
        }

        /// <summary>The stored value of a field asked for by its field id ("objectType:itemType" or a chain of them)</summary>
        public string GetDataValue(string fieldId)
        {
            return Fields?.FirstOrDefault(f => f != null && f.FieldId == fieldId)?.DataValue ?? string.Empty;
        }

        /// <summary>The displayed value of a field asked for by its field id (a linked object's name for a lookup)</summary>
        public string GetDisplayValue(string fieldId)
        {
            return Fields?.FirstOrDefault(f => f != null && f.FieldId == fieldId)?.DisplayValue ?? string.Empty;
        }

        List<IExportDataCell> IExportDataRow.Fields => Fields?.Cast<IExportDataCell>().ToList();
    }
}
