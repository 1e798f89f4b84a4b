namespace Models
{
    public class FlotXAxis
    {
        public bool show { get; set; }
        /// <summary>The [index, label] pairs of the categories</summary>
        public object[] ticks { get; set; }
    }
}
