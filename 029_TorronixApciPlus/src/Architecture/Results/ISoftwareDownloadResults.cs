/*
 * Extends programming results with a separate set of programming results for the bootloader,
 * exposed as BootloaderResults.
 */
using System.Collections;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;

namespace Torronix.ApciPlus.Architecture.Results;

public interface ISoftwareDownloadResults : IProgrammingResults, IResults, IEnumerable, IEnumerable<ISoftwareDownloadNodeResult>
{
    IProgrammingResults BootloaderResults { get; }
}
