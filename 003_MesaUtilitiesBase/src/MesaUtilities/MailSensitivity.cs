namespace MesaUtilities
{
    /// <summary>
    /// Specifies the sensitivity of the email.
    /// </summary>
    public enum MailSensitivity
    {
        /// <summary>Normal.</summary>
        Normal,
        /// <summary>Personal.</summary>
        Personal,
        /// <summary>Private.</summary>
        Private,
        /// <summary>Confidential.</summary>
        Confidential
    }
}
