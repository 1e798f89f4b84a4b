using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// For IO.
    /// Contains information about a cell in a table row<para/>
    /// The interface must be flat
    /// </summary>
    public interface IExportDataCell
    {
        /// <summary>
        /// FieldId is the cell's only key and is the same string type as IExportColumn.FieldId.
        /// </summary>
        string FieldId { get; }
        string DataValue { get; }
        string DisplayValue { get; }
    }

    /// <summary>
    /// For IO.
    /// Represent a Row in a 2-dim table <para/>
    /// The interface must be flat
    /// </summary>
    public interface IExportDataRow
    {
        // contains the fields in the row from the database as well as the static values if any
        List<IExportDataCell> Fields { get; }
    }
}
