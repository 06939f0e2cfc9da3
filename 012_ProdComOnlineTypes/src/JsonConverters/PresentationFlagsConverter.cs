/*
 * Reads PresentationFlags from the object member named PresentationFlags, parsed ignoring case; a
 * plain JSON string for this type is parsed by the base class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;

using System.Collections.Generic;

namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// PresentationFlags JSON converter
/// </summary>
public class PresentationFlagsConverter : JsonConverterBase<PresentationFlags>
{
    protected override PresentationFlags Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
        => RetrieveEnum<PresentationFlags>(jObject, memberNames);
}
