/*
 * Names payment processors; Lawpay is an alias of LawPay, so both equal 1.
 */
namespace MesaUtilities
{
    public enum PaymentProcessor
    {
        None = -1,
        Stripe = 0,
        LawPay = 1,
        Payrix = 2,
        Lawpay = LawPay
    }
}
