using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Programming progress.
/// </summary>
public interface ITea2PlusSoftwareDownloadNodeProgress
{
    /// <summary>
    /// Targeted node.
    /// </summary>
    INodeId NodeId { get; }

    /// <summary>
    /// Exception.
    /// </summary>
    ApciPlusWrapperException Error { get; }

    /// <summary>
    /// Progress in percent.
    /// </summary>
    int ProgressPercentage { get; }

    /// <summary>
    /// Positional progress report.
    /// </summary>
    ITea2PlusSoftwareDownloadDetails Details { get; }

    /// <summary>
    /// Progress in parts per ten thousand.
    /// </summary>
    int ProgressPartsPerTenThousand { get; }
}
