/*
 * How Flot draws series as lines; names match Flot's keys.
 */
namespace Models
{
    public class FlotLines
    {
        public bool show { get; set; }
        public int lineWidth { get; set; }
        public bool fill { get; set; }
    }
}
