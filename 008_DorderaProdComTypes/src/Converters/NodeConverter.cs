/*
 * Reads a node object by its CommunicationProtocol member, matched in any case, and deserializes
 * the whole object as the ISO14229, J1587 or J1939 node class.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
  public class NodeConverter : JsonConverterBase<INode>
  {
    protected override INode Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
      var communicationProtocol = GetCommunicationProtocol(jObject, memberNames);
      switch(communicationProtocol)
      {
        case CommunicationProtocol.ISO14229:
          return jObject.ToObject<Iso14229Node>();
        case CommunicationProtocol.J1587:
          return jObject.ToObject<J1587Node>();
        case CommunicationProtocol.J1939:
          return jObject.ToObject<J1939Node>();
        // Any other protocol value throws here; a missing member has already thrown inside
        // RetrieveEnum.
        default:
          throw new ArgumentOutOfRangeException(nameof(communicationProtocol), $"Unsupported communication protocol: {communicationProtocol}");
      }
    }
  }
}
