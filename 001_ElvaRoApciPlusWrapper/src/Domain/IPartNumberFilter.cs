using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Retrieves a component by DS0 part number.
	/// </summary>
	public interface IPartNumberFilter : IComponentFilter
	{
		/// <summary>
		/// List of DS0 part numbers.
		/// </summary>
		IReadOnlyList<string> PartNumbers { get; }
	}
}
