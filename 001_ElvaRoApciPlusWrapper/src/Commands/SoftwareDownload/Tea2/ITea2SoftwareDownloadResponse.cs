/*
 * Progress response for a Tea2 software download, where the results, unpatched parameters and
 * current progress item are each optional.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2;

public interface ITea2SoftwareDownloadResponse : IProgressResponse
{
    ITea2SoftwareDownloadResults? SoftwareDownloadResults { get; }

    IReadOnlyList<ITea2Parameter>? UnpatchedParameters { get; }

    ITea2SoftwareDownloadProgress? ProgressItem { get; }
}
