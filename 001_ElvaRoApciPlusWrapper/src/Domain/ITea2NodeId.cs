namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2 Node identifier.
	/// </summary>
    public interface ITea2NodeId : INodeId
	{
		/// <summary>
		/// MID byte addressing the TEA2 node; it is the same byte as ITea2Node.Mid.
		/// </summary>
		byte Mid { get; }
	}
}
