namespace MesaUtilities
{
    /// <summary>
    /// A trust or retainer account of a client
    /// </summary>
    public class TrustAccount
    {
        public string Name { get; set; }
        public bool IsRetainer { get; set; }
        public bool IsDefault { get; set; }
    }
}
