namespace MesaUtilities
{
    /// <summary>
    /// A bank account of the firm's Payrix entity
    /// </summary>
    public class PayrixAccount
    {
        public string Token { get; set; }
        public string Name { get; set; }
        public PayrixBankAccount Account { get; set; }
    }

    /// <summary>
    /// The routing and account number of a Payrix bank account
    /// </summary>
    public class PayrixBankAccount
    {
        public string Routing { get; set; }
        public string Number { get; set; }
    }

    /// <summary>
    /// A kind of payment (check, cash, card...) offered when money is moved
    /// </summary>
    public class PaymentType
    {
    }
}
