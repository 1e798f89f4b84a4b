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
        public InvoiceModels.StatementOfAccount StatementOfAccount { get; set; }

        public RemittanceCopy()
        {
        }

        public RemittanceCopy(InvoiceModels.StatementOfAccount statementOfAccount)
        {
            StatementOfAccount = statementOfAccount;
        }
    }
}
