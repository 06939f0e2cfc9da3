using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus;

/// <summary>
/// Programs the software package into one Tea2Plus node, with its bootloader where the package
/// holds one; the streams hold the package's content by reference.
/// </summary>
public class Tea2PlusSoftwareDownloadRequest : IRequest<ITea2PlusSoftwareDownloadResponse>
{
    public required IConnection Connection { get; set; }

    public int Priority { get; set; }

    public required ITea2PlusSoftwarePackage SoftwarePackage { get; set; }

    public ITea2PlusFingerprint? Fingerprint { get; set; }

    public ISecurityData? SecurityData { get; set; }

    public ISecurityData? BootloaderSecurityData { get; set; }

    public ISecurityData? PblAuthorizationSecurityData { get; set; }

    public ProgrammingBusSpeed ProgrammingBusSpeed { get; set; }

    public bool IsDoipSupported { get; set; }

    public IReadOnlyDictionary<string, Stream>? StreamReferences { get; set; }

    public required ITea2PlusNode Node { get; set; }

    public bool EraseSoftware { get; set; }

    public bool IgnorePblProgrammingStep { get; set; }
}
