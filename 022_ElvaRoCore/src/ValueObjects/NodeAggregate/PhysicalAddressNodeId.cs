/*
 * ISO 15765 node id holding a physical address, printed as lowercase hex with at least two digits
 * and no prefix, so 10 gives "0a".
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class
    PhysicalAddressNodeId : ValueObjectBase<PhysicalAddressNodeId, IPhysicalAddressNodeId, IIso15765NodeId, INodeId>,
        IPhysicalAddressNodeId
{
    public ushort PhysicalAddress { get; set; }

    public override string ToString() => $"{PhysicalAddress:x2}";
}
