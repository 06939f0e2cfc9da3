namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Tea2Plus Node ID.
	/// </summary>
    public interface ITea2PlusNodeId : INodeId
    {
        /// <summary>
        /// Physical address.
        /// </summary>
        ushort PhysicalAddress { get; }
    }
}
