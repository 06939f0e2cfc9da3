namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Calculation type for Key off-line calculation
	/// </summary>
	public enum KeyCalculationType
	{
		/// <summary>
		/// Key is computed online or taken from a cache.
		/// </summary>
		Online = 0,
		Cached = 1
	}
}
