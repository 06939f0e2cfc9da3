/*
 * Protocols a node can use; Iso14229 is 0 and so is the default value.
 */
namespace ProdComOnline.Types.Domain.Node;

[Serializable]
public enum CommunicationProtocol
{
  Iso14229,

  J1587,

  J1939,
}
