/*
 * Extends the programming results of a software download with a separate set of bootloader update
 * results. The two-argument constructor copies the software results into this object and retitles
 * the bootloader report. The other constructors chain to the base with null statistics and zero
 * ticks where none are given.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Statistics;

namespace Torronix.ApciPlus.Tea2Plus.Results;

public class SoftwareDownloadResults : ProgrammingResults, ISoftwareDownloadResults
{
    /// <summary>
    /// The software results are copied through the base copy constructor. The bootloader results
    /// are kept as the same object and are retitled so that their report reads "Bootloader Update".
    /// </summary>
    internal SoftwareDownloadResults(ProgrammingResults bootloaderResults, ProgrammingResults softwaresResults) : base(softwaresResults)
    {
        if (bootloaderResults != null)
        {
            bootloaderResults.StatisticsTopic = "Bootloader Update";
        }

        BootloaderResults = bootloaderResults;
    }

    /// <summary>
    /// Without a tick count, the complete-operation time is 0 and every speed on that row shows
    /// "-".
    /// </summary>
    internal SoftwareDownloadResults(IList<SoftwareDownloadNodeResult> results) : this((PreProgrammingStepStatistics) null, results, null, 0)
    {
    }

    internal SoftwareDownloadResults(IList<SoftwareDownloadNodeResult> results, long totalTicks) : this((PreProgrammingStepStatistics) null, 
        results, null, totalTicks)
    {
    }

    internal SoftwareDownloadResults(PreProgrammingStepStatistics preProgrammingStepStatistics, IList<SoftwareDownloadNodeResult> results, 
        long totalTicks) : this(preProgrammingStepStatistics, results, null, totalTicks)
    {  
    }

    internal SoftwareDownloadResults(PreProgrammingStepStatistics preProgrammingStepStatistics, IList<SoftwareDownloadNodeResult> results,
        PostProgrammingStepStatistics postProgrammingStepStatistics,  long totalTicks) : base(preProgrammingStepStatistics, results, postProgrammingStepStatistics, totalTicks)
    {
    }

    public IProgrammingResults BootloaderResults { get; }

}
