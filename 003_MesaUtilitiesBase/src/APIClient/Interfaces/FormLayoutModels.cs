namespace MesaUtilities
{
    /// <summary>
    /// A property of a form layout
    /// </summary>
    public class CBFormLayoutProperty
    {
    }

    /// <summary>
    /// A row of a form layout
    /// </summary>
    public class CBFormRow
    {
    }

    /// <summary>
    /// A file, or a chunk of it, sent to the streaming service
    /// </summary>
    public class StreamingUpload
    {
    }

    /// <summary>
    /// An option of a tab bar
    /// </summary>
    public class CBTabBarOption
    {
    }
}
