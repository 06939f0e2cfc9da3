namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2PLUS Node Request properties.
	/// </summary>
	public interface ITea2PlusNodeRequestProperties : INodeRequestProperties
    {
        /// <summary>
        /// Component groups to read; flags may be combined.
        /// </summary>
        Tea2PlusNodeProperties Flags { get; }
    }
}
