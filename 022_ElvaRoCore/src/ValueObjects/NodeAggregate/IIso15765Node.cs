using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

/// <summary>
/// Generic over the ISO 15765 connection type, so CAN and other transports share one node shape.
/// </summary>
public interface IIso15765Node<TConnectionInformation> : IEquatable<IIso15765Node<TConnectionInformation>>,
                                                        INode<IIso15765NodeId, TConnectionInformation>
    where TConnectionInformation : IIso15765ConnectionInformation
{
    /// <summary>
    /// Address as a ushort, used when Iso15765NodeIdType.PhysicalAddress selects nodes.
    /// </summary>
    public ushort PhysicalAddress { get; }

    public INodeName NodeName { get; }
    public ISoftware PrimaryBootloader { get; }
    public ISoftware SecondaryBootloader { get; }
    public IReadOnlyList<ISoftware> DataPatchList { get; }

    /// <summary>
    /// Upper bounds per reset kind.
    /// </summary>
    public IMaximumResetTimes MaximumResetTimes { get; }

    /// <summary>
    /// Specifies whether the node supports DOIP ISO15765.
    /// </summary>
    public bool IsDoipSupported { get; }

    /// <summary>
    /// Specifies whether the node is communicating through DOIP (ISO15765) or not.
    /// </summary>
    public bool IsDoipPresent { get; }
}
