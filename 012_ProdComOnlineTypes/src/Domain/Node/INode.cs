/*
 * Protocol-neutral view of a node: its identifier, its protocol, and optional main software and
 * main hardware strings.
 */
namespace ProdComOnline.Types.Domain.Node
{
  public interface INode : IEquatable<INode>
  {
    INodeId NodeId { get; }

    CommunicationProtocol CommunicationProtocol { get; }

    string? MainSoftware { get; }

    string? MainHardware { get; }
  }
}
