/*
 * Node id holding a one-byte J1939 source address, with Protocol fixed to J1939. The parameterless
 * constructor leaves the address 0, and ToString prints it in decimal.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class J1939NodeId : ValueObjectBase<J1939NodeId, IJ1939NodeId, INodeId>, IJ1939NodeId
{
    public J1939NodeId()
    {
    }

    public J1939NodeId(byte sourceAddress)
    {
        SourceAddress = sourceAddress;
    }

    public byte SourceAddress { get; set; }

    public ProtocolType Protocol => ProtocolType.J1939;

    public override string ToString() => $"{SourceAddress}";
}
