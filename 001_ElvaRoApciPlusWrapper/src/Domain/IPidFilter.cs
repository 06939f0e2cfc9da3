using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Retrieves parameters using PID information.
	/// </summary>
	public interface IPidFilter : ITea2ParameterFilter
	{
		/// <summary>
		/// List of PIDs.
		/// </summary>
		IReadOnlyList<short> Pids { get; }

		/// <summary>
		/// List of MIDs to search.
		/// </summary>
		/// <remarks>
		/// If this list is not empty the search is restricted to Pid parameter for these MIDs only.
		/// </remarks>
		IReadOnlyList<byte> Mids { get; }
	}
}
