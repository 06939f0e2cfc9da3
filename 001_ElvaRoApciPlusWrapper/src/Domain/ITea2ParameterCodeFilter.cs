/*
 * Filter for TEA2 parameters combining codes, levels, MSW tuples, and inclusive and exclusive
 * filter ID lists.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Defines a TEA2-parameter filtering specification.
	/// </summary>
	public interface ITea2ParameterCodeFilter : ITea2ParameterFilter
	{
		IReadOnlyList<int> ExclusiveFilterIds { get; }
		/// <summary>
		/// Group and ProductId are nullable, so null means no value was given.
		/// </summary>
		int? Group { get; }
		IReadOnlyList<int> InclusiveFilterIds { get; }
		IReadOnlyList<byte> Levels { get; }
		IReadOnlyList<IMidMswDst1Tuple> Msws { get; }
		IReadOnlyList<string> ParameterCodes { get; }
		int? ProductId { get; }
	}
}
