/*
 * Holds software download results per node, found by position or node id, with the outcomes of the
 * pre- and post-programming phases and a statistics report returned as a sequence of strings.
 */
using System.Collections;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Architecture.Results;

public interface IProgrammingResults : IResults, IEnumerable, IEnumerable<ISoftwareDownloadNodeResult>
{
    ISoftwareDownloadNodeResult this[int index] { get; }
    ISoftwareDownloadNodeResult this[INodeId nodeId] { get; }
    bool Contains(INodeId nodeId);
    IEnumerable<string> CreateStatisticsReport();
    PostProgrammingResult PostProgrammingResult { get; }
    PreProgrammingResult PreProgrammingResult { get; }
}
