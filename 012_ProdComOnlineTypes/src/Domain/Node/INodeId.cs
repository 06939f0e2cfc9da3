/*
 * Base for every node identifier; each identifier reports the protocol it belongs to.
 */
namespace ProdComOnline.Types.Domain.Node;

public interface INodeId : IEquatable<INodeId>
{
  CommunicationProtocol CommunicationProtocol { get; }
}
