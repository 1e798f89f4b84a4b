namespace MesaUtilities
{
    /// <summary>
    /// The Payrix entity (merchant) that a Payrix record belongs to
    /// </summary>
    public class PayrixEntity
    {
    }
}
