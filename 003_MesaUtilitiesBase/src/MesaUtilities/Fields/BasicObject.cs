namespace MesaUtilities
{
    /// <summary>
    /// A CB object with the values of the fields asked for
    /// </summary>
    public class BasicObject
    {
    }
}
