using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Parameter presentation search filter.
	/// </summary>
	public interface IParameterPresentationFilter : ITea2PlusParameterFilter
	{
		/// <summary>
		/// List of parameter presentations.
		/// </summary>
		IReadOnlyList<IParameterPresentation> Presentations { get; }
	}
}
