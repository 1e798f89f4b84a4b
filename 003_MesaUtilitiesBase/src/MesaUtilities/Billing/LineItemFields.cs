namespace MesaUtilities
{
    /// <summary>
    /// The user-defined billing entry fields that time entries fill (-1 when not used; part of AllBillingSettings)
    /// </summary>
    public class LineItemFields
    {
        public int StaffCategory { get; set; } = -1;
        public int Client { get; set; } = -1;
        public int Company { get; set; } = -1;
    }
}
