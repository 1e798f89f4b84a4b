namespace MesaUtilities
{
    /// <summary>
    /// For IO.
    /// Contains information about a column <para/>
    /// The interface must be flat
    /// </summary>
    public interface IExportColumn
    {
        // column label
        string FieldId { get; }         // display on top of the column 
        string Label { get; }           // display on top of the column if CustomLabel isn't set 
        string CustomLabel { get; }     // display on top of the column 

        /// <summary>
        /// DataType and FormatString are plain strings, and this interface enforces no values for
        /// them.
        /// </summary>
        string DataType { get; }
        string FormatString { get; }

        /// <summary>
        /// ColumnWidth is a string, so implementers decide its unit and format.
        /// </summary>
        string ColumnWidth { get; }

        HorizontalAlignment Alignment { get; }

        // indicates if value comes from database or it is static
        bool IsStaticValue { get; }
        // if this is a static column, this string will be sotred in the icolumn, value would be avalible via value property
        string StaticString { get; }

        bool IsLineNumber { get; }
    }
}
