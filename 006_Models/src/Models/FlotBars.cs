/*
 * How Flot draws a series as bars; property names match Flot's option keys.
 */
namespace Models
{
    public class FlotBars
    {
        public bool show { get; set; }
        public double barWidth { get; set; }
        public string align { get; set; }
        public bool horizontal { get; set; }
        public bool fill { get; set; }
    }
}
