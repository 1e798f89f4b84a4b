/*
 * Describes a grid or bill line-item column through settable properties, and makes variants of it.
 * Copy makes a memberwise duplicate, and CopyWithAdditions builds on it to return a changed copy
 * while leaving the source column as it was. HasDetailFieldId tells whether any of the three
 * detail field ids is set.
 */
namespace MesaUtilities
{
    /// <summary>
    /// A column of a grid or of the line item table of a bill
    /// </summary>
    public class GridColumn
    {
        public string DataField { get; set; }
        public string FieldId { get; set; }
        public int ItemType { get; set; }
        public string Label { get; set; }
        public string DataType { get; set; }
        public string Format { get; set; }
        public string GroupLevel { get; set; }
        public string Width { get; set; }
        public int MaxChars { get; set; }
        public string Hide { get; set; }
        public string Printable { get; set; }
        public string LabelAlign { get; set; }
        public string ValueAlign { get; set; }
        public bool Linkable { get; set; }
        public bool Filterable { get; set; }
        public bool Required { get; set; }
        public bool Clickable { get; set; }
        public bool? IsDetail { get; set; }
        public bool HideFromGroupRow { get; set; }
        public bool ShowColumnLines { get; set; }
        public bool HideInDefaultView { get; set; }
        // the data of a linkable column: the value holding the linked object's name and the one holding its object type
        public string LinkNameProperty { get; set; }
        public string LinkTypeProperty { get; set; }
        public string SortColumn { get; set; }
        public string DeleteableColumn { get; set; }

        /// <summary>
        /// MemberwiseClone is a shallow copy, but every property here is a string, int, bool or
        /// bool?, so changing the copy never changes the original.
        /// </summary>
        public GridColumn Copy()
        {
            return (GridColumn)MemberwiseClone();
        }

        /// <summary>
        /// A copy of the column with the values given set on it
        /// </summary>
        public GridColumn CopyWithAdditions(string dataField = null, string label = null, string width = null, int? maxChars = null,
            bool? linkable = null, bool? showColumnLines = null, string dataGridValue = null, string uniqueTypeColumn = null,
            string sortColumn = null, string deleteableColumn = null, bool? hideInDefaultView = null,
            string labelAlign = null, string valueAlign = null)
        {
            // Work on a copy so the shared source column stays unchanged when several variants are
            // derived from it.
            GridColumn column = Copy();
            // For each parameter, null means "keep the source value", so this method can set
            // values but never clear one to null. Properties with no parameter (FieldId, ItemType,
            // DataType and the rest) keep the source's values. For example,
            // CopyWithAdditions(label: "Amount", maxChars: 0) gives a column labelled "Amount"
            // with MaxChars 0, because int? lets 0 through.
            column.DataField = dataField ?? column.DataField;
            column.Label = label ?? column.Label;
            column.Width = width ?? column.Width;
            column.MaxChars = maxChars ?? column.MaxChars;
            column.Linkable = linkable ?? column.Linkable;
            column.ShowColumnLines = showColumnLines ?? column.ShowColumnLines;
            // The parameter names differ from the properties they set: dataGridValue goes to
            // LinkNameProperty and uniqueTypeColumn goes to LinkTypeProperty.
            column.LinkNameProperty = dataGridValue ?? column.LinkNameProperty;
            column.LinkTypeProperty = uniqueTypeColumn ?? column.LinkTypeProperty;
            column.SortColumn = sortColumn ?? column.SortColumn;
            column.DeleteableColumn = deleteableColumn ?? column.DeleteableColumn;
            column.HideInDefaultView = hideInDefaultView ?? column.HideInDefaultView;
            column.LabelAlign = labelAlign ?? column.LabelAlign;
            column.ValueAlign = valueAlign ?? column.ValueAlign;
            return column;
        }
        public string GridFieldName { get; set; }
        // the fields an AR report column shows on its invoice, payment and credit detail rows
        public string InvoiceDetailFieldId { get; set; }
        public string PaymentDetailFieldId { get; set; }
        public string CreditDetailFieldId { get; set; }

        /// <summary>
        /// This is true as soon as one of the three ids is non-empty, and an empty string counts as
        /// unset. For example, if only PaymentDetailFieldId is set, the result is true, and if all
        /// three are "" or null it is false.
        /// </summary>
        public bool HasDetailFieldId
        {
            get
            {
                return !string.IsNullOrEmpty(InvoiceDetailFieldId) || !string.IsNullOrEmpty(PaymentDetailFieldId) || !string.IsNullOrEmpty(CreditDetailFieldId);
            }
        }
    }
}
