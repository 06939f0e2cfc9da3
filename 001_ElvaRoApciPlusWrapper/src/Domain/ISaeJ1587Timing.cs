namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Defines SAE J1587 timeout and retry parameter values.
	/// </summary>
	public interface ISaeJ1587Timing
	{
		/// <summary>
		/// Internal response timeout value.
		/// </summary>
		uint SendTimeout { get; }
		
		/// <summary>
		/// Internal receive timeout value.
		/// </summary>
		uint ReceiveTimeout { get; }

		/// <summary>
		/// Internal repeat transmit count.
		/// </summary>
		byte NumberOfRetries { get; }
	}
}
