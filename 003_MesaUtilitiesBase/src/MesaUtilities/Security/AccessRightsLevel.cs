namespace MesaUtilities
{
    /// <summary>
    /// How far a user's right on a bank account goes
    /// </summary>
    public enum AccessRightsLevel
    {
        None = 0,
        Viewer = 1,
        Editor = 2
    }
}
