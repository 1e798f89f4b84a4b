namespace MesaUtilities
{
    // The object types the matter metrics report lists (their CB object type numbers)
    public enum MatterMetricObjectType
    {
        /// <summary>
        /// Members are cast to and from these numbers, so the values must stay fixed.
        /// </summary>
        Timekeeper = 1,
        Matter = 1001
    }
}
