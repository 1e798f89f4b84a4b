namespace MesaUtilities
{
    /// <summary>
    /// A period column (or account segment column) of the budget against actual report
    /// </summary>
    public class GLActualVsBudgetHeader
    {
        public string ColumnHeader { get; set; }
        public string Label { get; set; }
    }
}
