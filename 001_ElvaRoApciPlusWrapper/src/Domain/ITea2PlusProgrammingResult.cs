/*
 * Outcome of a pre or post programming phase in IProgrammingResults, held as a list of wrapper
 * exceptions.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Programming result.
	/// </summary>
	public interface ITea2PlusProgrammingResult
	{
		IReadOnlyList<ApciPlusWrapperException> Exceptions { get; }
	}
}
