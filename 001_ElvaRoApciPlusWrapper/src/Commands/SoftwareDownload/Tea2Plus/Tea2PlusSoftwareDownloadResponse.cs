using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus;

public class Tea2PlusSoftwareDownloadResponse : ITea2PlusSoftwareDownloadResponse
{
    public uint Progress { get; set; }

    public bool? Cancelled { get; set; }

    public ApciPlusWrapperException? Error { get; set; }

    public ITea2PlusSoftwareDownloadResult? SoftwareDownloadResults { get; set; }

    /// <summary>
    /// Progress is reported per node here, where Tea2 uses a single ProgressItem.
    /// </summary>
    public IReadOnlyList<ITea2PlusSoftwareDownloadNodeProgress>? NodeProgress { get; set; }
}
