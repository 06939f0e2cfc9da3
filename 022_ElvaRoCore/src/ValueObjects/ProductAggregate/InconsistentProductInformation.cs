/*
 * Records one inconsistency entry through its communication protocol and an optional node
 * identifier and product identifier. The constructor fixes all three values, and ToString renders
 * only the ones that are present.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.ProductAggregate;

public class InconsistentProductInformation : IInconsistentProductInformation
{
    public IProtocol CommunicationProtocol { get; }

    public INodeId? NodeIdentifier { get; }

    public IProductIdentifier? ProductIdentifier { get; }


    public InconsistentProductInformation(IProtocol protocol, INodeId? nodeId,
        IProductIdentifier? productIdentifier)
    {
        CommunicationProtocol = protocol;

        NodeIdentifier = nodeId;

        ProductIdentifier = productIdentifier;
    }

    public override string ToString()
    {
        // The protocol is always listed, and each optional part appears only when it is non-null.
        // For example, a protocol X with a product Y and no node gives "CommunicationProtocol =
        // 'X', ProductIdentifier = 'Y'".
        List<string> pairs = new List<string>();

        pairs.Add($"CommunicationProtocol = '{CommunicationProtocol}'");

        if (NodeIdentifier != null)
            pairs.Add($"NodeIdentifier = '{NodeIdentifier}'");

        if (ProductIdentifier != null)
            pairs.Add($"ProductIdentifier = '{ProductIdentifier}'");

        return string.Join(", ", pairs);
    }
}
