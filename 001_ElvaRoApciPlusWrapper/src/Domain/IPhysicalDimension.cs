namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// PhysicalDimension (aka quantity). For example "pressure".
	/// </summary>
	public interface IPhysicalDimension
	{
		/// <summary>
		/// Quantity name in the selected language.
		/// </summary>
		string Caption { get; }

		/// <summary>
		/// Identification name in English.
		/// </summary>
		string Id { get; }

		/// <summary>
		/// Tells whether this quantity originates from APCIDB or DID.
		/// </summary>
		bool IsApcidbQuantity { get; }
	}
}
