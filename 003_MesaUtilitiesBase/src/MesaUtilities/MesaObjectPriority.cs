namespace MesaUtilities
{
    public enum MesaObjectPriority
    {
        Invalid = -1,
        /// <summary>
        /// Low is 0 and therefore the default, while Invalid is -1.
        /// </summary>
        Low = 0,
        Medium = 1,
        High = 2
    }
}
