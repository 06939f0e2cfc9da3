/*
 * Selects the IFault class for a JSON object from the communication protocol that
 * GetCommunicationProtocol reports. ISO14229, J1587 and J1939 map to Iso14229Fault, J1587Fault and
 * J1939Fault, and ToObject fills the chosen class from the same JObject. Any other protocol throws
 * ArgumentOutOfRangeException quoting the whole object.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Fault;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
    public class FaultConverter : JsonConverterBase<IFault>
    {
        protected override IFault Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
        {
            var protocol = GetCommunicationProtocol(jObject, memberNames);

            switch (protocol)
            {
                case Model.Node.CommunicationProtocol.ISO14229:
                    return jObject.ToObject<Iso14229Fault>();
                case Model.Node.CommunicationProtocol.J1587:
                    return jObject.ToObject<J1587Fault>();
                case Model.Node.CommunicationProtocol.J1939:
                    return jObject.ToObject<J1939Fault>();
                default:
                    throw new ArgumentOutOfRangeException($"Fault {jObject} is not supported.");
            }
        }
    }
}
