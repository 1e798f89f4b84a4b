namespace Models
{
    /// <summary>
    /// The CB settings of a site (loaded from its settings file); the fee receipts report keeps them
    /// </summary>
    public class CBInfo
    {
    }
}
