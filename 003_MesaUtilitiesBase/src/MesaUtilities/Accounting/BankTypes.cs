namespace MesaUtilities
{
    /// <summary>
    /// Account type ids of bank accounts
    /// </summary>
    public enum BankTypes
    {
        Operating = 1
    }
}
