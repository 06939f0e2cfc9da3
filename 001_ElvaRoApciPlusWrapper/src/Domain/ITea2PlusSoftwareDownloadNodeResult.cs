using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Programming result for Tea2162v5 ECUs. All fields are null in Tea2166 reports.
/// </summary>
public interface ITea2PlusSoftwareDownloadNodeResult
{
    /// <summary>
    /// Node the result is for.
    /// </summary>
    INodeId NodeId { get; }
    /// <summary>
    /// Error if any; IsAborted is true when the download stopped early.
    /// </summary>
    ApciPlusWrapperException Exception { get; }
    bool IsAborted { get; }
}
