/*
 * Selects the IFaultIdentifier class from the communication protocol that GetCommunicationProtocol
 * reads from the JSON object. ISO14229, J1587 and J1939 each get their own identifier class, and
 * ToObject deserializes the same JObject into it. Any other protocol throws.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Fault;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
    public class FaultIdentifierConverter : JsonConverterBase<IFaultIdentifier>
    {
        protected override IFaultIdentifier Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
        {
            var protocol = GetCommunicationProtocol(jObject, memberNames);

            switch (protocol)
            {
                case Model.Node.CommunicationProtocol.ISO14229:
                    return jObject.ToObject<Iso14229FaultIdentifier>();
                case Model.Node.CommunicationProtocol.J1587:
                    return jObject.ToObject<J1587FaultIdentifier>();
                case Model.Node.CommunicationProtocol.J1939:
                    return jObject.ToObject<J1939FaultIdentifier>();
                default:
                    // Unlike the other converters shown, this exception also names
                    // communicationProtocol as its parameter.
                    throw new ArgumentOutOfRangeException("communicationProtocol", $"Unsupported communication protocol: {protocol}");
            }
        }
    }
}
