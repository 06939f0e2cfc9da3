/*
 * Builds the outcome of a programming run from per-node results plus optional pre- and post-step
 * timing statistics, and turns them into a tab-separated statistics report. CreateStatisticsReport
 * walks the data top-down: the whole-run total, then the pre-programming step, then the
 * programming step with the pre and post time taken out, then each node's security, bootloader,
 * erase, module and block rows, and finally the post-programming step. The private AddToOutput
 * overloads format rows and work out speed, and CalculateNodeTotalSize supplies the byte counts.
 * Lookups by node id go through the list held by the generic base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Statistics;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Results;

public class ProgrammingResults : GenericResults<SoftwareDownloadNodeResult>, IProgrammingResults
{
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(SoftwareDownloadResults)));

    /// <summary>
    /// Copy constructor: a null source gives null statistics, a null list and zero ticks. Otherwise
    /// the node results go into a new list that holds the same result objects, and the pre and post
    /// results are carried over after the chained constructor runs.
    /// </summary>
    internal ProgrammingResults(ProgrammingResults other) : this(other?.PreProgrammingStepStatistics, other?.ToList<SoftwareDownloadNodeResult>(), other?.PostProgrammingStepStatistics, other?.TotalTicks ?? 0)
    {
        PreProgrammingResult = other?.PreProgrammingResult;
        PostProgrammingResult = other?.PostProgrammingResult;
    }

    internal ProgrammingResults(IList<SoftwareDownloadNodeResult> results, long totalTicks) : this((PreProgrammingStepStatistics) null, results, null, totalTicks)
    {
    }

    /// <summary>
    /// Used as the first word of the report title; SoftwareDownloadResults changes it to
    /// "Bootloader Update" for the bootloader part.
    /// </summary>
    internal string StatisticsTopic { get; set; } = "Software Download";

    internal ProgrammingResults(PreProgrammingStepStatistics preProgrammingStepStatistics, IList<SoftwareDownloadNodeResult> results,
        PostProgrammingStepStatistics postProgrammingStepStatistics, long totalTicks) : base(results)
    {
        PreProgrammingStepStatistics = preProgrammingStepStatistics;
        PostProgrammingStepStatistics = postProgrammingStepStatistics;
        TotalTicks = totalTicks;
    }

    [Obsolete("Not Supported,Implemented due to Interface")]
    public void Fill(IVehicle vehicle)
    {
        throw new NotSupportedException("Not Supported,Implemented due to Interface");
    }

    public PreProgrammingStepStatistics PreProgrammingStepStatistics { get; set; }
    public PostProgrammingStepStatistics PostProgrammingStepStatistics { get; set; }    
    public long TotalTicks { get; private set; }

    ISoftwareDownloadNodeResult IProgrammingResults.this[INodeId nodeId]
    {
        get
        {
            // Only a Tea2PlusNodeId passes this check, so the cast below can't fail; the typed
            // indexer then throws a logged IndexOutOfRangeException when no result has this id.
            Check.IsValidType.Require(log, nodeId, typeof(Tea2PlusNodeId), nameof(nodeId));
            return this[(Tea2PlusNodeId)nodeId];
        }
    }

    internal string NodeResultErrorText { get; set; }

    /// <summary>
        /// For retrieving formatted statistics data for ECU assessment
        /// Generates a report on measured statistics for download of software.
        /// It utilizes a tab-separated format that enables content to be imported into a spreadsheet
        /// application for improved presentation, such as with column headings and number formats.
        /// </summary>
        public IEnumerable<string> CreateStatisticsReport()
        {
            // Six columns; rows that only carry a time fill the first two and leave the rest
            // empty.
            TabbedOutput output = new TabbedOutput(["", "Time (ms)", "MemId", "Start/end address", "Size (bytes)", "Speed (bytes/second)"]);
            Stopwatch aux = new Stopwatch();

            output.AddDelimiterRow('=');
            // Works out 1e8 / TicksPerSecond rounded to a whole number, which the title multiplies
            // by ten, so the tick length is shown in nanoseconds to the nearest 10 ns. For
            // example, with 10,000,000 ticks per second this gives 10, and the title shows 100 ns.
            decimal exactResolution100ns = Math.Round(100 * (0.001m/0.000000001m) / Stopwatch.TicksPerSecond);
            string title = $"{StatisticsTopic} Statistics Report {DateTime.Now} (time accuracy: {exactResolution100ns*10:N0} ns)";
            output.AddPlainRow(title);
            output.AddDelimiterRow('-');
            output.AddDelimiterRow('-');
            output.AddColumnHeadings();
            output.AddDelimiterRow('-');


            // Enumerable.Sum has no ulong overload, so each node size is summed as decimal and
            // then cast back.
            ulong totalSizeRaw = (ulong)list.Sum(n => (decimal)CalculateNodeTotalSize(n.Statistics));

            var nodesTotal = this.TotalTicks;
            // Starts at the whole-run total and has the pre and post step ticks taken off below.
            // For example, 10,000 ms total minus 1,000 pre minus 2,000 post leaves 7,000 ms for
            // the programming step.
            long timeWithoutOtherSteps = nodesTotal;
            AddToOutput(output,"Complete operation", Stopwatch.TicksToMs(nodesTotal), totalSizeRaw);

            output.AddDelimiterRow('-');

            if (PreProgrammingStepStatistics != null)
            {
                timeWithoutOtherSteps -= PreProgrammingStepStatistics.TotalTicks;

                output.AddTabbedRow(["Pre-programming step", Stopwatch.TicksToMs(PreProgrammingStepStatistics.TotalTicks).ToString("N0")]);

                output.AddDelimiterRow('-');
            }

            // Only subtracted here; the post-programming rows are written after the node rows.
            if (PostProgrammingStepStatistics != null)
            {
                timeWithoutOtherSteps -= PostProgrammingStepStatistics.TotalTicks;
            }

            // With no node results the programming step row is left out, but the
            // complete-operation row above is still written.
            if (this.Count > 0)
            {
                AddToOutput(output, $"Programming step", Stopwatch.TicksToMs(timeWithoutOtherSteps), totalSizeRaw);
                output.AddDelimiterRow('-');
            }
      

            // For each node
            foreach (SoftwareDownloadNodeResult node in this)
            { 
                var nodeStat = node.Statistics;
                // The node's physical address is printed as two hex digits, for example 0x0A
                // prints as 0A.
                AddToOutput(output,$"Programming step node {node.NodeId.PhysicalAddress:X2}", Stopwatch.TicksToMs(nodeStat.TotalTicks), CalculateNodeTotalSize(nodeStat));

                if (nodeStat.Security != null)
                {
                    output.AddTabbedRow(["  Security access", Stopwatch.TicksToMs(nodeStat.Security.SecurityAccessTicks).ToString("N0")]);
                    output.AddTabbedRow(["  Write fingerprint", Stopwatch.TicksToMs(nodeStat.Security.WriteFingerprintTicks).ToString("N0")]);
                }

                if (nodeStat.SecondaryBootloader != null)
                {
                    AddToOutput(output, "Secondary bootloader", aux, nodeStat.SecondaryBootloader);
                }

                foreach (var memErase in nodeStat.MemoryErases)
                {
                    // The end address is inclusive: an erase at 0x1000 of 0x100 bytes shows
                    // 00001000/000010FF.
                    AddToOutput(output, "  Memory erase", Stopwatch.TicksToMs(memErase.Ticks), memErase.MemoryIdentifier, memErase.Address, memErase.Address + memErase.Size - 1, memErase.Size);
                }

                foreach (ModuleDownloadStatistics module in nodeStat.ModuleDownloads)
                {
                    AddToOutput(output, "Software module", aux, module);
                }

                if (nodeStat.PblApprovalStatistics != null)
                {
                    output.AddTabbedRow(["  Bootloader approval", Stopwatch.TicksToMs(nodeStat.PblApprovalStatistics.Ticks).ToString("N0")]);
                }

                if (nodeStat.CheckProgrammingDependencies != null)
                {
                    output.AddTabbedRow(["  Check programming dependencies", Stopwatch.TicksToMs(nodeStat.CheckProgrammingDependencies.Ticks).ToString("N0")]);
                }

                output.AddDelimiterRow('-');
            }

            if (PostProgrammingStepStatistics != null)
            {
                output.AddTabbedRow(["Post-programming step", Stopwatch.TicksToMs(PostProgrammingStepStatistics.TotalTicks).ToString("N0")]);

                if (PostProgrammingStepStatistics.EcuResetStatistics != null)
                {

                    foreach (var ecuReset in PostProgrammingStepStatistics.EcuResetStatistics)
                    {
                        output.AddTabbedRow(["   ECU reset node " + ecuReset.Key, Stopwatch.TicksToMs(ecuReset.Value.Ticks).ToString("N0")]);
                    }

                    // The awake rows and the default-session row are written only when reset
                    // statistics exist.
                    if (PostProgrammingStepStatistics.EcuAwakeStatistics != null )
                    {
                        foreach (var ecuAwake in PostProgrammingStepStatistics.EcuAwakeStatistics)
                        {
                            output.AddTabbedRow(["   ECU awake node " + ecuAwake.Key, Stopwatch.TicksToMs(ecuAwake.Value.Ticks).ToString("N0")]);
                        }
                    }

                    output.AddTabbedRow(["   Goto default session all nodes", Stopwatch.TicksToMs(PostProgrammingStepStatistics.GoToDefaultSession).ToString("N0")]);
                }
            }

      
            output.AddDelimiterRow('=');

            // The TabbedOutput is returned directly as the string sequence.
            return output;
        }

        /// <summary>
        /// Adds the secondary bootloader's size, or 0 when there is none, to the sizes of all
        /// downloaded modules; this is the byte count used for speed.
        /// </summary>
        private static ulong CalculateNodeTotalSize(ProgrammingStepNodeStatistics statistics)
        {
            return (ulong)(
                (statistics.SecondaryBootloader == null ? 0L : statistics.SecondaryBootloader.Software.TotalSize)
                + statistics.ModuleDownloads.Sum(m => m.Software.TotalSize)
                );
        }

        /// <summary>
        /// Speed is 1000 × size / time in ms, rounded; 2,048 bytes in 500 ms gives 4,096
        /// bytes/second. A zero time shows "-" rather than dividing by zero.
        /// </summary>
        private static void AddToOutput(TabbedOutput output, string caption,long timeMs, ulong size)
        {
            output.AddTabbedRow([caption, timeMs.ToString("N0"), "", "", size.ToString("N0"), timeMs == 0 ? "-" :
                Math.Round(1000m * size / timeMs).ToString("N0")]);
        }

        private static void AddToOutput(TabbedOutput output, string caption, long timeMs, byte memoryId, ulong startAddress, ulong endAddress, ulong size)
        {
            
            output.AddTabbedRow([caption, timeMs.ToString("N0"), memoryId.ToString(), $"{startAddress:X8}/{endAddress:X8}", size.ToString("N0"),
                timeMs == 0 ? "-":
                    Math.Round(1000m * size / timeMs).ToString("N0")]);
        }

        /// <summary>
        /// Writes one row for the module's whole address range, then one row per transfer block
        /// numbered from 1, then the check-download row, each with its own speed.
        /// </summary>
        private static void AddToOutput(TabbedOutput output, string caption, Stopwatch stopwatch, ModuleDownloadStatistics module)
        {
            AddToOutput(output, $"  {caption} (type: {module.Software.ModuleType})", Stopwatch.TicksToMs(module.TotalTicks),
                module.Software.MemoryIdentifier, (ulong)module.Software.LowAddress, (ulong)module.Software.HighAddress, (ulong)module.Software.TotalSize);

            int blockCounter = 1;
            foreach (BlockTransferStatistics block in module.Blocks)
            {
                AddToOutput(output, $"    Block #{blockCounter++:N0} (TransferDatas total: {block.TransferDataServiceCount:N0}, resent: {block.TransferDataServiceResendCount:N0})", Stopwatch.TicksToMs(block.TotalTicks),
                    block.MemoryIdentifier, block.Address, block.Address + block.Size - 1, block.Size);
            }

            AddToOutput(output, "    Check download of module", Stopwatch.TicksToMs(module.CheckDownloadOfModule.Ticks),
                module.CheckDownloadOfModule.MemoryIdentifier, module.CheckDownloadOfModule.Address, module.CheckDownloadOfModule.Address + module.CheckDownloadOfModule.Size - 1, module.CheckDownloadOfModule.Size);
        }

    /// <summary>
    /// Returns the first result whose node id is equal. When none matches, it throws a logged
    /// IndexOutOfRangeException rather than returning null.
    /// </summary>
    public SoftwareDownloadNodeResult this[Tea2PlusNodeId nodeId] =>
        list.FirstOrDefault(r => r.NodeId.Equals(nodeId)) ??
        throw log.Error(new IndexOutOfRangeException($"{nodeId} not found among results."));

    ISoftwareDownloadNodeResult IProgrammingResults.this[int index] => base[index];

    bool IProgrammingResults.Contains(INodeId nodeId)
    {
        // Matches with the node id's Equals, so an id of another type can be passed but finds a
        // match only if Equals accepts it.
        return list.FirstOrDefault(t => t.NodeId.Equals(nodeId)) != null;
    }

    public bool Contains(Tea2PlusNodeId nodeId)
    {
        return ((IProgrammingResults)this).Contains(nodeId);
    }

    IEnumerator<ISoftwareDownloadNodeResult> IEnumerable<ISoftwareDownloadNodeResult>.GetEnumerator()
    {
        return list.Cast<ISoftwareDownloadNodeResult>().GetEnumerator();
    }

    public PostProgrammingResult PostProgrammingResult { get; internal set; }
    public PreProgrammingResult PreProgrammingResult { get; internal set; }
}
