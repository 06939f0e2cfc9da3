/*
 * J1587 node identifier: a byte Number, with CommunicationProtocol fixed to J1587 and equality
 * from ValueObjectBase.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Node;

public class Mid : ValueObjectBase<Mid, IMid, INodeId>, IMid
{
  public byte Number { get; set; }

  public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1587;
}
