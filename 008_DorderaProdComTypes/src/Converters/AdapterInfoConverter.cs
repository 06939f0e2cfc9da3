/*
 * Chooses the concrete IAdapterInfo class for a JSON object by its AdapterType, which RetrieveEnum
 * reads. The switch pairs Vocom2, GenericRp1210 and Sovd with their info classes, and ToObject
 * deserializes the same JObject into the chosen one. An unlisted adapter type throws
 * ArgumentOutOfRangeException that quotes the object.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Device;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
    public class AdapterInfoConverter : JsonConverterBase<IAdapterInfo>
    {
        protected override IAdapterInfo Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
        {
            var adapterType = RetrieveEnum<AdapterType>(jObject, memberNames);

            switch (adapterType)
            {
                case AdapterType.Vocom2:
                    return jObject.ToObject<Vocom2Info>();
                case AdapterType.GenericRp1210:
                    return jObject.ToObject<GenericRp1210Info>();
                case AdapterType.Sovd:
                    return jObject.ToObject<SovdInfo>();
                default:
                    throw new ArgumentOutOfRangeException($"Adapter {jObject} is not supported.");
            }
        }
    }
}
