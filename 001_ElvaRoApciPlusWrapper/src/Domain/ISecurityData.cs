namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Defines information for node security element.
	/// </summary>
	public interface ISecurityData
	{
		/// <summary>
		/// Access level of the key (2,4,6,8,10,12,14,128).
		/// </summary>
		byte AccessLevel { get; }

		/// <summary>
		/// Associated Access data record.
		/// </summary>
		byte[] AccessDataRecord { get; }

		/// <summary>
		/// Calculates access key using the key calculation offline algorithm.
		/// </summary>
		byte[] CalculateKey(byte[] seed);
	}
}
