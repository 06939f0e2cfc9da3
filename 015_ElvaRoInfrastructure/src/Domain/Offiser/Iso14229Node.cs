/*
 * Node description for the ISO 14229 protocol: primary and secondary bootloaders, main software
 * and hardware, and lists of data, sub-hardware and complementary software. Its identifier pairs a
 * node name with a source address, and both types report ISO14229 through a fixed getter.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public class Iso14229Node : INode<Iso14229NodeIdentifier>
{
    public Software PrimaryBootloader { get; set; }

    public Software SecondaryBootloader { get; set; }

    public Iso14229NodeIdentifier NodeIdentifier { get; set; }

    public int NodeTemplateDocumentNumber { get; set; }

    public Software MainSoftware { get; set; }

    public Hardware MainHardware { get; set; }

    public IReadOnlyList<Software> DataList { get; set; }

    public IReadOnlyList<Hardware> SubHardwareList { get; set; }

    public IReadOnlyList<Software> ComplementarySoftwareList { get; set; }

    public ProductIdentifier ProductIdentifier { get; set; }

    public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.ISO14229;

    /// <summary>
    /// Both explicit interface members return the same identifier object held by the public
    /// property.
    /// </summary>
    Iso14229NodeIdentifier INode<Iso14229NodeIdentifier>.NodeIdentifier => this.NodeIdentifier;

    INodeIdentifier INode.NodeIdentifier => this.NodeIdentifier;
}

public class Iso14229NodeIdentifier : INodeIdentifier
{
    public NodeName NodeName { get; set; }

    public int SourceAddress { get; set; }

    public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.ISO14229;
}
