using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Represent the detail to the software progress event.
/// </summary>
[ExcludeFromCodeCoverage]
public class Tea2PlusSoftwareDownloadDetails : ITea2PlusSoftwareDownloadDetails
{
    /// <inheritdoc />
    public Tea2PlusProgrammingTask Step { get; set; }

    /// <inheritdoc />
    public uint TotalBytesDownloaded { get; set; }
}
