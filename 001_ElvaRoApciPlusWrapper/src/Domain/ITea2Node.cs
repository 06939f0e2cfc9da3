namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Tea2 Node.
	/// </summary>
    public interface ITea2Node : INode
	{
		/// <summary>
		/// Node identification.
		/// </summary>
		new ITea2EcuIdentification Identification { get; }

		/// <summary>
		/// Mid: Serial diagnostics number
		/// </summary>
		byte Mid { get; }

		/// <summary>
		/// Node ID.
		/// </summary>
		ITea2NodeId Id { get; }

		/// <summary>
		/// Ds1 Partnumber.
		/// </summary>
		string Ds1Partnumber { get; }

		/// <summary>
		/// Mid caption.
		/// </summary>
		string MidCaption { get; }
	}
}
