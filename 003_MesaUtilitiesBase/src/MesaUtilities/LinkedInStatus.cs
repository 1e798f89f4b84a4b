namespace MesaUtilities
{
    /// <summary>
    /// NotConnected is 0, so an unset status reads as not connected.
    /// </summary>
    public enum LinkedInStatus
    {
        // Person is not connected to the app
        NotConnected = 0,
        // Person is connected to the app
        Connected = 1
    }
}
