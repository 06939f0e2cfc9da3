using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

/// <summary>
/// The SAE J1587 node version for all ECU using the SAE J1587 protocol.
/// Instances of this interface shall exist only for <see cref="ProtocolType.J1587"/> nodes.
/// </summary>
public interface IJ1587Node : INode<IMid, IJ1587ConnectionInformation>
{
    /// <summary>
    /// J1587 nodes add a downloader. They also list sub data, sub software and sub complementary
    /// software next to the base INode lists.
    /// </summary>
    public ISoftware Downloader { get; }

    public IReadOnlyList<ISoftware> SubDataList { get; }

    public IReadOnlyList<ISoftware> SubSoftwareList { get; }

    public IReadOnlyList<ISoftware> SubComplementarySoftwareList { get; }
}
