/*
 * Collects one node's programming statistics: total ticks, security, secondary bootloader
 * download, memory erases, module downloads, bootloader approval and dependency check. The given
 * objects and collections are stored as they are.
 */
using System.Collections.ObjectModel;

namespace Torronix.ApciPlus.Tea2Plus.Statistics;

public class ProgrammingStepNodeStatistics
{
    internal ProgrammingStepNodeStatistics(long totalTicks, SecurityStatistics security, ModuleDownloadStatistics secondaryBootloader, ReadOnlyCollection<MemoryEraseStatistics> memoryErases, ReadOnlyCollection<ModuleDownloadStatistics> moduleDownloads, PblApprovalStatistics pblApprovalStatistics, CheckProgrammingDependenciesStatistics checkProgrammingDependencies)
    {
        TotalTicks = totalTicks;
        Security = security;
        SecondaryBootloader = secondaryBootloader;
        MemoryErases = memoryErases;
        ModuleDownloads = moduleDownloads;
        PblApprovalStatistics = pblApprovalStatistics;
        CheckProgrammingDependencies = checkProgrammingDependencies;
    }

    public long TotalTicks { get; private set; }

    public SecurityStatistics Security { get; private set; }

    public ModuleDownloadStatistics SecondaryBootloader { get; private set; }

    public ReadOnlyCollection<MemoryEraseStatistics> MemoryErases { get; private set; }
    public ReadOnlyCollection<ModuleDownloadStatistics> ModuleDownloads { get; private set; }
    public PblApprovalStatistics PblApprovalStatistics { get; private set; }
    /// <summary>
    /// The only property with an internal setter, so the dependency check result can be attached
    /// after construction.
    /// </summary>
    public CheckProgrammingDependenciesStatistics CheckProgrammingDependencies { get; internal set; }
}
