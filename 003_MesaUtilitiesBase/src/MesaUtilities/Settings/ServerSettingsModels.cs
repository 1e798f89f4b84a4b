namespace MesaUtilities
{
    /// <summary>
    /// The global settings of the CB server shown to a user
    /// </summary>
    public class GlobalSettings
    {
    }

    /// <summary>
    /// The settings of the job order search
    /// </summary>
    public class JobOrderSettings
    {
    }
}
