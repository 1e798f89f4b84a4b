/*
 * Pyramid or funnel options; FlotSeries creates each with both flags false, mode null.
 */
namespace Models
{
    public class FlotPyramids
    {
        public bool show { get; set; }
        public bool active { get; set; }
        /// <summary>"pyramid" or "funnel"</summary>
        public string mode { get; set; }
        public object label { get; set; }
    }
}
