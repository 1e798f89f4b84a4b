namespace MesaUtilities
{
    /// <summary>
    /// The fields (item types) of the job object type the job board searches; 0 when the board has no such search
    /// </summary>
    public class JobSearchFields
    {
        public int PublishedField { get; set; }
        public int LocationField { get; set; }
        public int KeywordsField { get; set; }
        public int CategoryField { get; set; }
        public int JobTypeField { get; set; }
        public int IndustryField { get; set; }
    }
}
