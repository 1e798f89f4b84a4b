namespace MesaUtilities
{
    /// <summary>
    /// The class of a billing entry
    /// </summary>
    public enum TimeExpenseType
    {
        Time = ProductFields.ClassTime,
        Expense = ProductFields.ClassExpense
    }
}
