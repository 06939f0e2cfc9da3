/*
 * Concrete J1939 node keyed by an ISourceAddress; unlike the other node classes, it adds no
 * protocol-specific string, and ValueObjectBase supplies its equality.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Node;

public class J1939Node
  : ValueObjectBase<J1939Node, IJ1939Node, INode<ISourceAddress>, INode>,
    IJ1939Node
{
  /// <summary>
  /// The converter lets Newtonsoft deserialize into this interface-typed identifier.
  /// </summary>
  [JsonConverter(typeof(NodeIdConverter))]
  public required ISourceAddress NodeId { get; set; }

  /// <summary>
  /// Always J1939 whatever the input, since only a getter exists.
  /// </summary>
  public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1939;

  public string? MainSoftware { get; set; }

  public string? MainHardware { get; set; }

  /// <summary>
  /// Returns the same source address, typed as INodeId, for INode callers.
  /// </summary>
  INodeId INode.NodeId => NodeId;
}
