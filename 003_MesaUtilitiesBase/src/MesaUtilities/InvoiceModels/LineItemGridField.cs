namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// The value of one grid cell of a line item, by the item type of its billing entry field
    /// </summary>
    public class LineItemGridField
    {
        public int ItemType { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Marks a cell the user edited; Value alone does not show this.
        /// </summary>
        public bool ValueChanged { get; set; }
    }
}
