/*
 * Concrete J1587 node keyed by an IMid; ValueObjectBase supplies equality across the J1587 view,
 * the generic node view and the plain node view.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Node;

public class J1587Node
  : ValueObjectBase<J1587Node, IJ1587Node, INode<IMid>, INode>,
    IJ1587Node
{
  /// <summary>
  /// Lets Newtonsoft read into the interface-typed IMid property, which it cannot instantiate
  /// itself.
  /// </summary>
  [JsonConverter(typeof(NodeIdConverter))]
  public required IMid NodeId { get; set; }

  /// <summary>
  /// Always J1587, since the property has only a getter.
  /// </summary>
  public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1587;

  public string? MainSoftware { get; set; }

  public string? MainHardware { get; set; }

  public string? Dst1 { get; set; }

  /// <summary>
  /// Satisfies INode.NodeId by returning the IMid, because the public property has a narrower type.
  /// </summary>
  INodeId INode.NodeId => NodeId;
}
