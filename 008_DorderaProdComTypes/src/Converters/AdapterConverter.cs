/*
 * Chooses the concrete class for an IAdapter JSON object. RetrieveEnum in the base class supplies
 * the AdapterType, and the switch maps Vocom2, Sovd and GenericRp1210 to their adapter classes.
 * Json.NET's ToObject then fills the chosen class from the same JObject. Any other AdapterType
 * value throws ArgumentOutOfRangeException, with the whole JSON object in the message.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Device;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
    public class AdapterConverter : JsonConverterBase<IAdapter>
    {
        protected override IAdapter Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
        {
            var adapterType = RetrieveEnum<AdapterType>(jObject, memberNames);

            switch (adapterType)
            {
                case AdapterType.Vocom2:
                    return jObject.ToObject<Vocom2Adapter>();
                case AdapterType.Sovd:
                    return jObject.ToObject<SovdAdapter>();
                case AdapterType.GenericRp1210:
                    return jObject.ToObject<GenericRp1210Adapter>();
                default:
                    throw new ArgumentOutOfRangeException($"Adapter {jObject} is not supported.");
            }
        }
    }
}
