/*
 * Numbers Payrix payment methods, each with a Description attribute used as its display text.
 */
using System.ComponentModel;

namespace MesaUtilities
{
    public enum PayrixPaymentMethod
    {
        [Description("American Express")]
        AmericanExpress = 1,
        [Description("Visa")]
        Visa = 2,
        [Description("MasterCard")]
        MasterCard = 3,
        [Description("Diners Club")]
        DinersClub = 4,
        [Description("Discover")]
        Discover = 5,
        /// <summary>
        /// The value 6 is skipped, so the card methods run 1 to 5, and debit and account methods
        /// run 7 to 11.
        /// </summary>
        [Description("Debit card")]
        DebitCard = 7,
        [Description("Checking account")]
        CheckingAccount = 8,
        [Description("Savings account")]
        SavingsAccount = 9,
        [Description("Corporate checking account")]
        CorporateCheckingAccount = 10,
        [Description("Corporate savings account")]
        CorporateSavingsAccount = 11
    }
}
