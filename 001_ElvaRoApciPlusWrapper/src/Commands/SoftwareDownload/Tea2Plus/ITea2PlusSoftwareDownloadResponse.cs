/*
 * Progress response for a Tea2Plus software download, with optional overall results and optional
 * per-node progress.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus;

public interface ITea2PlusSoftwareDownloadResponse : IProgressResponse
{
    ITea2PlusSoftwareDownloadResult? SoftwareDownloadResults { get; }
    IReadOnlyList<ITea2PlusSoftwareDownloadNodeProgress>? NodeProgress { get; }
}
