/*
 * Protocol-independent view of an ECU node, covering its id, main and sub software and hardware,
 * product identity and connection details.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public interface INode : IEquatable<INode>
{
    /// <summary>
    /// The Protocol property on this id tells which protocol the node uses.
    /// </summary>
    public INodeId Id { get; }

    public ISoftware MainSoftware { get; }

    public IHardware MainHardware { get; }

    public IReadOnlyList<ISoftware> DataList { get; }

    public IReadOnlyList<IHardware> SubHardwareList { get; }

    public IReadOnlyList<ISoftware> ComplementarySoftwareList { get; }
    public IProductIdentifier ProductIdentifier { get; }

    public IConnectionInformation ConnectionInformation { get; }

    /// <summary>
    /// Gets all part numbers stored in ECUs architecture
    /// </summary>
    public IReadOnlyList<string> AllPartNumbers();
}
