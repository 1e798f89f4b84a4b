namespace MesaUtilities
{
    /// <summary>
    /// The kinds of work on a bank account that a user can be given rights to
    /// </summary>
    public enum AccessRightType
    {
        Deposits = 1,
        Disbursements = 2
    }
}
