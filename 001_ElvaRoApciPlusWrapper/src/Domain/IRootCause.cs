namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Root Cause caption.
	/// </summary>
	public interface IRootCause
	{
		/// <summary>
		/// DTC root cause component string.
		/// </summary>
		string Component { get; }

		/// <summary>
		/// DTC root cause mission string.
		/// </summary>
		string Mission { get; }

		/// <summary>
		/// DTC root cause location string.
		/// </summary>
		string Location { get; }

		/// <summary>
		/// DTC root cause text.
		/// </summary>
		string Text { get; }
	}
}
