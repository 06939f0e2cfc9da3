/*
 * One inconsistency entry, holding the protocol and node where it was found and the product
 * identity tied to that node.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.ProductAggregate;

public interface IInconsistentProductInformation
{
    public IProtocol CommunicationProtocol { get; }
    public INodeId NodeIdentifier { get; }
    public IProductIdentifier ProductIdentifier { get; }
}
