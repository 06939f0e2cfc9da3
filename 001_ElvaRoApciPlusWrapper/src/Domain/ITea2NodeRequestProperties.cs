/*
 * Options for a TEA2 node request: which properties to fetch, a product ID and sub-assembly types.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2 Node Request properties.
	/// </summary>
	public interface ITea2NodeRequestProperties : INodeRequestProperties
	{
		Tea2NodeProperties Flags { get; }
		int ProductId { get; }
		IReadOnlyList<Tea2ModuleType> SubAssemblyTypes { get; }
	}
}
