namespace Models
{
    /// <summary>
    /// The Flot plot options of a chart
    /// </summary>
    public class FlotOptions
    {
        /// <summary>
        /// Colours repeat once there are more series than palette entries.
        /// </summary>
        private static readonly string[] _palette = { "#edc240", "#afd8f8", "#cb4b4b", "#4da74d", "#9440ed", "#f7a35c", "#2b908f", "#f15c80" };

        public FlotOptions()
        {
            series = new FlotSeries();
        }

        public FlotSeries series { get; set; }
        public FlotXAxis xaxis { get; set; }
        public FlotGrid grid { get; set; }
        public string[] colors { get; set; }

        /// <summary>
        /// One colour per series, from the palette in turn
        /// </summary>
        public void SetColors(int seriesCount)
        {
            colors = new string[seriesCount];
            for (int i = 0; i < seriesCount; i++)
            {
                colors[i] = _palette[i % _palette.Length];
            }
        }
    }
}
