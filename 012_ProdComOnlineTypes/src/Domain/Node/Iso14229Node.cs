/*
 * Concrete Iso14229 node that Newtonsoft can serialize; ValueObjectBase receives the four
 * equatable views that the node interfaces require, and it supplies their equality members.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Node;

public class Iso14229Node
  : ValueObjectBase<Iso14229Node, IIso14229Node, INode<INodeName>, INode>,
    IIso14229Node
{
  /// <summary>
  /// NodeIdConverter is needed because Newtonsoft cannot create an INodeName instance on its own.
  /// </summary>
  [JsonConverter(typeof(NodeIdConverter))]
  public required INodeName NodeId { get; set; }

  /// <summary>
  /// Fixed by the class and has no setter, so JSON input cannot change it.
  /// </summary>
  public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.Iso14229;

  public string? MainSoftware { get; set; }

  public string? MainHardware { get; set; }

  public string? PrimaryBootloader { get; set; }

  /// <summary>
  /// The explicit implementation hands INode callers the same NodeId object, typed as INodeId.
  /// </summary>
  INodeId INode.NodeId => NodeId;
}
