/*
 * J1587 node id wrapping a ushort Value, printed in decimal, with Protocol fixed to J1587.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class Mid : ValueObjectBase<Mid, IMid, INodeId>, IMid
{
    public ushort Value { get; set; }

    public ProtocolType Protocol => ProtocolType.J1587;

    public override string ToString() => $"{Value}";
}
