namespace MesaUtilities
{
    /// <summary>
    /// Specifies the priority of the email.
    /// </summary>
	public enum MailImportance
	{
        /// <summary>Low.</summary>
        Low,
        /// <summary>Normal.</summary>
        Normal,
        /// <summary>High.</summary>
        High
    }
}
