/*
 * Reads PolicyFlags from the object member named PolicyFlags and throws when it is absent; a
 * numeric member value is parsed as the underlying number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;

using System.Collections.Generic;

namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// PolicyFlags JSON converter
/// </summary>
public class PolicyFlagsConverter : JsonConverterBase<PolicyFlags>
{
    protected override PolicyFlags Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
        => RetrieveEnum<PolicyFlags>(jObject, memberNames);
}
