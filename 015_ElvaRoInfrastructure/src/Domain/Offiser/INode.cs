/*
 * Describes a node by template number, identifier, protocol and product, its main software and
 * hardware, and lists of data, complementary software and sub-hardware.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public interface INode
{
    int NodeTemplateDocumentNumber { get; }
    INodeIdentifier NodeIdentifier { get; }
    Software MainSoftware { get; }
    Hardware MainHardware { get; }
    IReadOnlyList<Software> DataList { get; }
    IReadOnlyList<Hardware> SubHardwareList { get; }
    IReadOnlyList<Software> ComplementarySoftwareList { get; }
    ProductIdentifier ProductIdentifier { get; }
    CommunicationProtocol CommunicationProtocol { get; }
}
