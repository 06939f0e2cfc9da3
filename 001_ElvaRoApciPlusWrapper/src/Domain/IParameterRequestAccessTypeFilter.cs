using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Parameter Request Access Type search filter.
	/// </summary>
	public interface IParameterRequestAccessTypeFilter : ITea2PlusParameterFilter
	{
		/// <summary>
		/// Parameter request access type.
		/// </summary>
		ParameterAccessType AccessType { get; }
	}
}
