/*
 * Statistics for downloading one software module: a total tick count, an optional download-check
 * result, and the block transfer statistics in the order Add receives them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;

namespace Torronix.ApciPlus.Tea2Plus.Statistics;

public class ModuleDownloadStatistics
{
    private readonly List<BlockTransferStatistics> blocks = new List<BlockTransferStatistics>();

    internal ModuleDownloadStatistics(Software software)
    {
        Software = software;
    }

    public long TotalTicks { get; internal set; }
    public CheckDownloadOfModuleStatistics CheckDownloadOfModule { get; internal set; }
    public Software Software { get; private set; }
    /// <summary>
    /// Each access returns a new read-only wrapper over the same list, so blocks added later also
    /// show up through it.
    /// </summary>
    public ReadOnlyCollection<BlockTransferStatistics> Blocks { get { return blocks.AsReadOnly(); } }

    internal void Add(BlockTransferStatistics block)
    {
        blocks.Add(block);
    }
}
