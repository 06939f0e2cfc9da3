/*
 * ISO 15765 node id keyed by a numeric physical address, with NodeIdType defaulting to
 * PhysicalAddress.
 */
namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public interface IPhysicalAddressNodeId : IIso15765NodeId
{
    ushort PhysicalAddress { get; }

    Iso15765NodeIdType IIso15765NodeId.NodeIdType => Iso15765NodeIdType.PhysicalAddress;
}
