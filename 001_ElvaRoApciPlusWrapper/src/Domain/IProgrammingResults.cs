using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Software download result.
	/// </summary>
	public interface IProgrammingResults
	{
		/// <summary>
		/// List of ECU results.
		/// </summary>
		IReadOnlyList<ITea2PlusSoftwareDownloadNodeResult> SoftwareDownloadNodeResults { get; }

		/// <summary>
		/// Pre programming result.
		/// </summary>
		ITea2PlusProgrammingResult PreProgrammingResult { get; }

		/// <summary>
		/// Post programming result.
		/// </summary>
		ITea2PlusProgrammingResult PostProgrammingResult { get; }

		/// <summary>
		/// Application Verification Result Reports.
		/// </summary>
		/// <remarks>
		/// These reports are extracted from on-node "Statistics Recording" if supported by the
		/// software loader and only if all software package manifest entries havs the
		/// <c>ajwStatisticsReport</c> attribute in the [ajwStatistics] section set to '<c>True</c>'.
		/// Result is an empty list otherwise.
		/// </remarks>
		IReadOnlyList<string> StatisticsReport { get; }
	}
}
