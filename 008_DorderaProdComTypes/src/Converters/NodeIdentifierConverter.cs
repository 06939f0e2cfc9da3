/*
 * Chooses the node identifier class by which key the object carries, testing nodename, then mid,
 * then sourceaddress, so the first hit wins: an object with both NodeName and Mid becomes an
 * Iso14229NodeIdentifier. An object with none of the three keys yields null.
 */
using Dordera.ProdCom.Types.Model.Node;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
  public class NodeIdentifierConverter : JsonConverterBase<INodeIdentifier>
  {
    protected override INodeIdentifier Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
      if (memberNames.Contains(nameof(Iso14229NodeIdentifier.NodeName).ToLowerInvariant()))
      {
        return jObject.ToObject<Iso14229NodeIdentifier>();
      }
      if (memberNames.Contains(nameof(J1587NodeIdentifier.Mid).ToLowerInvariant()))
      {
        return jObject.ToObject<J1587NodeIdentifier>();
      }
      return memberNames.Contains(nameof(J1939NodeIdentifier.SourceAddress).ToLowerInvariant())
        ? jObject.ToObject<J1939NodeIdentifier>()
        : null;
    }
  }
}
