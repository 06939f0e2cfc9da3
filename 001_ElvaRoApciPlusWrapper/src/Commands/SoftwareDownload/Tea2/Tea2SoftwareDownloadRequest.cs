using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2;

/// <summary>
/// Programs the software package into its Tea2 node; the patchable parameters are written into the
/// package first.
/// </summary>
public class Tea2SoftwareDownloadRequest : IRequest<ITea2SoftwareDownloadResponse>
{
    public required IConnection Connection { get; set; }

    public int Priority { get; set; }

    public IDataSource? DataSource { get; set; }

    public required ITea2SoftwarePackage SoftwarePackage { get; set; }

    public ITea2Fingerprint? Fingerprint { get; set; }

    public bool DisableBroadcast { get; set; }

    public bool ForceLowSpeedProgramming { get; set; }

    public IReadOnlyList<ITea2Parameter>? PatchableParameters { get; set; }
}
