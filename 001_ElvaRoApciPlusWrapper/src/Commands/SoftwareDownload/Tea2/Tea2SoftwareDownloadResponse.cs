using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2;

public class Tea2SoftwareDownloadResponse : ITea2SoftwareDownloadResponse
{
    public uint Progress { get; set; }

    public bool? Cancelled { get; set; }

    public ApciPlusWrapperException? Error { get; set; }

    public ITea2SoftwareDownloadResults? SoftwareDownloadResults { get; set; }

    public IReadOnlyList<ITea2Parameter>? UnpatchedParameters { get; set; }

    /// <summary>
    /// A detailed progress record, separate from the plain Progress number; every result member
    /// here is nullable.
    /// </summary>
    public ITea2SoftwareDownloadProgress? ProgressItem { get; set; }
}
