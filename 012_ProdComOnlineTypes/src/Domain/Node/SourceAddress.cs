/*
 * J1939 node identifier holding an int Number; its protocol is always J1939 and equality comes
 * from ValueObjectBase.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Node;

public class SourceAddress : ValueObjectBase<SourceAddress, ISourceAddress, INodeId>, ISourceAddress
{
  public int Number { get; set; }

  public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1939;
}
