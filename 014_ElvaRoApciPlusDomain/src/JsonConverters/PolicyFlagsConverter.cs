/*
 * Reads PolicyFlags from a JSON object. It takes the property named PolicyFlags, matched
 * case-insensitively, and parses its string value ignoring case.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class PolicyFlagsConverter : JsonConverterBase<PolicyFlags>
    {
        protected override PolicyFlags Deserialize(JObject jObject, IReadOnlyList<string> memberNames, Newtonsoft.Json.JsonSerializer serializer)
            => RetrieveEnum<PolicyFlags>(jObject, memberNames);
    }
}
