/*
 * Selects the node identifier type from the CommunicationProtocol member: Iso14229 gives NodeName,
 * J1587 gives Mid and J1939 gives SourceAddress.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Node;

using System;
using System.Collections.Generic;

namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// NodeId JSON converter
/// </summary>
public class NodeIdConverter : JsonConverterBase<INodeId>
{
    protected override INodeId Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
    {
        // Throws if the member is absent, before any conversion is tried.
        var protocol = RetrieveEnum<CommunicationProtocol>(jObject, memberNames, nameof(CommunicationProtocol));

        switch (protocol)
        {
            case CommunicationProtocol.Iso14229:
                // Passing the serializer lets its registered converters handle nested members.
                return jObject.ToObject<NodeName>(serializer);

            case CommunicationProtocol.J1587:
                return jObject.ToObject<Mid>(serializer);

            case CommunicationProtocol.J1939:
                return jObject.ToObject<SourceAddress>(serializer);

            // Other protocol values throw ArgumentOutOfRangeException.
            default:
                throw new ArgumentOutOfRangeException("communicationProtocol", $"{protocol}");
        }
    }
}
