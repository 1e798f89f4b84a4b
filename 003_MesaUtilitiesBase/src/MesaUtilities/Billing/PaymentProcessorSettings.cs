namespace MesaUtilities
{
    /// <summary>
    /// The online payment processor that a bill can be paid through
    /// </summary>
    public class PaymentProcessorSettings
    {
    }
}
