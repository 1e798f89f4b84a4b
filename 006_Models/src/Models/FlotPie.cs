namespace Models
{
    /// <summary>
    /// Names are lowercase so they serialize as the pie option keys.
    /// </summary>
    public class FlotPie
    {
        public bool show { get; set; }
        /// <summary>Size of the doughnut hole, as a fraction of the radius</summary>
        public double innerRadius { get; set; }
    }
}
