/*
 * Exposes download statistics and builds a text report as a sequence of strings.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2
{
    public interface ISoftwareDownloadResults
    {
        SoftwareDownloadStatistics SoftwareDownloadStatistics { get; }

        IEnumerable<string> CreateStatisticsReport();
    }
}
