namespace Models
{
    /// <summary>
    /// One condition of the job search: the field searched and the value it must contain
    /// </summary>
    public class JobSearchFilter
    {
        public int ItemType { get; set; }
        public string SearchValue { get; set; }
    }
}
