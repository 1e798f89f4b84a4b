namespace Models
{
	/// <summary>
	/// Used to define what should be printed when using the deposit slip scanner.
	/// </summary>
	public enum PrintDepositSlip 
	{
		/// <summary>
		/// No member is 0, so the default value matches no name.
		/// </summary>
		INVALID = -1,
		SLIPANDSUMMARY = 1,
		SUMMARYONLY = 2
	}
}
