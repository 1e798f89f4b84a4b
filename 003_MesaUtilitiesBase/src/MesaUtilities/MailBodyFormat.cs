namespace MesaUtilities
{
    /// <summary>
    /// Specifies the format of the message body.
    /// </summary>
    public enum MailBodyFormat
    {
        /// <summary>Unspecified.</summary>
        Unspecified,
        /// <summary>Plain.</summary>
        Plain,
        /// <summary>HTML.</summary>
        HTML,
        /// <summary>Rich text.</summary>
        RichText
    }
}
