/*
 * Picks the IConnectionSpeed class for a JSON object from the communication protocol that
 * GetCommunicationProtocol returns. ISO14229, J1587 and J1939 each map to their own speed class,
 * which ToObject fills from the same JObject. Any other protocol value throws
 * ArgumentOutOfRangeException that names the protocol.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Connection;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
    public class ConnectionSpeedConverter : JsonConverterBase<IConnectionSpeed>
    {
        protected override IConnectionSpeed Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
        {
            var protocol = GetCommunicationProtocol(jObject, memberNames);

            switch (protocol)
            {
                case Model.Node.CommunicationProtocol.ISO14229:
                    return jObject.ToObject<Iso14229ConnectionSpeed>();
                case Model.Node.CommunicationProtocol.J1587:
                    return jObject.ToObject<J1587ConnectionSpeed>();
                case Model.Node.CommunicationProtocol.J1939:
                    return jObject.ToObject<J1939ConnectionSpeed>();
                default:
                    throw new ArgumentOutOfRangeException($"Unsuported communication protocol: {protocol}");
            }
        }
    }
}
