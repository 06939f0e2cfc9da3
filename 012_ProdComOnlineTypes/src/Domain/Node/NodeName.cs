/*
 * Iso14229 node identifier built from Family, Type and Position, each a ushort from 0 to 65535;
 * its protocol is fixed to Iso14229 and ValueObjectBase supplies equality.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Node;

public class NodeName : ValueObjectBase<NodeName, INodeName, INodeId>, INodeName
{
  public ushort Family { get; set; }

  public ushort Type { get; set; }

  public ushort Position { get; set; }

  public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.Iso14229;
}
