/*
 * Node description for the J1587 protocol. It has a downloader and sub-lists of data, software and
 * complementary software in addition to the common node fields. Its identifier is a Mid number;
 * NodeName holds family, type and position integers.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public class J1587Node : INode<J1587NodeIdentifier>
{
    public Software Downloader { get; set; }

    public IReadOnlyList<Software> SubDataList { get; set; }

    public IReadOnlyList<Software> SubSoftwareList { get; set; }

    public IReadOnlyList<Software> SubComplementarySoftwareList { get; set; }

    public J1587NodeIdentifier NodeIdentifier { get; set; }

    public int NodeTemplateDocumentNumber { get; set; }

    public Software MainSoftware { get; set; }

    public Hardware MainHardware { get; set; }

    public IReadOnlyList<Software> DataList { get; set; }

    public IReadOnlyList<Hardware> SubHardwareList { get; set; }

    public IReadOnlyList<Software> ComplementarySoftwareList { get; set; }

    public ProductIdentifier ProductIdentifier { get; set; }

    public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1587;

    /// <summary>
    /// Only the non-generic member is explicit, so the public NodeIdentifier property implements
    /// the generic interface member directly.
    /// </summary>
    INodeIdentifier INode.NodeIdentifier => this.NodeIdentifier;
}

public class J1587NodeIdentifier : INodeIdentifier
{
    public int Mid { get; set; }

    public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1587;
}

public class NodeName
{
    public int Family { get; set; }

    public int Type { get; set; }

    public int Position { get; set; }
}
