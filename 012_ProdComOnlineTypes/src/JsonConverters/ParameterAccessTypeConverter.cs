/*
 * Reads ParameterAccessType from the object member named ParameterAccessType; a missing member
 * throws, and bare string tokens are parsed by the base class without reaching this method.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;

using System.Collections.Generic;

namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// ParameterAccessType JSON converter
/// </summary>
public class ParameterAccessTypeConverter : JsonConverterBase<ParameterAccessType>
{
    protected override ParameterAccessType Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
        => RetrieveEnum<ParameterAccessType>(jObject, memberNames);
}
