namespace MesaUtilities
{
    /// <summary>
    /// A transaction line of a client or matter ledger
    /// </summary>
    public class Ledger
    {
    }

    /// <summary>
    /// The remittance copy printed with a bill
    /// </summary>
    public class RemittanceCopy
    {
    }
}
