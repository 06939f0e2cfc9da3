/*
 * Picks the concrete node class from the CommunicationProtocol member of the JSON object and
 * converts the object to that class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Node;

using System;
using System.Collections.Generic;

namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// Node JSON converter
/// </summary>
public class NodeConverter : JsonConverterBase<INode>
{
    protected override INode Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
    {
        // A missing CommunicationProtocol member throws here, before any conversion.
        var protocol = RetrieveEnum<CommunicationProtocol>(jObject, memberNames, nameof(CommunicationProtocol));

        switch (protocol)
        {
            case CommunicationProtocol.Iso14229:
                // The serializer is passed on so converters registered on it apply to the node's
                // own members.
                return jObject.ToObject<Iso14229Node>(serializer);

            case CommunicationProtocol.J1587:
                return jObject.ToObject<J1587Node>(serializer);

            case CommunicationProtocol.J1939:
                return jObject.ToObject<J1939Node>(serializer);

            // Any protocol value without a case here throws ArgumentOutOfRangeException.
            default:
                throw new ArgumentOutOfRangeException("communicationProtocol", $"{protocol}");
        }
    }
}
