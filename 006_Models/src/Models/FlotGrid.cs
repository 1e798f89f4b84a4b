namespace Models
{
    /// <summary>
    /// The Flot grid options (the plot's defaults)
    /// </summary>
    public class FlotGrid
    {
    }
}
