/*
 * ISO 15765 node on a CAN connection that adds the IsIC and IsICGfx flags and a node-id
 * comparison.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public interface IIso15765CanNode : IIso15765Node<IIso15765CanConnectionInformation>
{
    public bool IsIC { get; }

    public bool IsICGfx { get; }

    public bool CompareNodeId(IIso15765NodeId otherNodeId);
}
