namespace Models
{
    /// <summary>
    /// The Flot series options: stacking and how bars, lines, pies and pyramids are drawn
    /// </summary>
    public class FlotSeries
    {
        /// <summary>
        /// Every sub-option object is created up front, so callers can set series.bars.show and
        /// similar without null checks.
        /// </summary>
        public FlotSeries()
        {
            bars = new FlotBars();
            lines = new FlotLines();
            pie = new FlotPie();
            pyramids = new FlotPyramids();
        }

        public bool stack { get; set; }
        public FlotBars bars { get; set; }
        public FlotLines lines { get; set; }
        public FlotPie pie { get; set; }
        public FlotPyramids pyramids { get; set; }
    }
}
