/*
 * Reads a programming package by finding its Node member in any case and taking that nested
 * object's CommunicationProtocol; the whole outer object is then deserialized as the ISO14229 or
 * J1587 package class. The outer object must have a Node member, and any other protocol, J1939
 * included, throws.
 */
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Software;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
  public class NodeProgrammingPackageConverter : JsonConverterBase<INodeProgrammingPackage>
  {
    protected override INodeProgrammingPackage Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
      var joNode = jObject.GetValue("Node", System.StringComparison.OrdinalIgnoreCase).ToObject<JObject>();
      // Member names are built from the nested node rather than the outer object, because the
      // protocol key lives in the node.
      var communicationProtocol = GetCommunicationProtocol(joNode, GetMemberNames(joNode));
      switch (communicationProtocol)
      {
        case CommunicationProtocol.ISO14229:
          return jObject.ToObject<Iso14229NodeProgrammingPackage>();
        case CommunicationProtocol.J1587:
          return jObject.ToObject<J1587NodeProgrammingPackage>();
        default:
          throw new System.ArgumentOutOfRangeException(nameof(communicationProtocol), $"Unsupported communication protocol: {communicationProtocol}");
      }
    }
  }
}
