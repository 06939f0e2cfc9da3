/*
 * Reads NodeInformationFilterType from the JSON object member of that same name, matched ignoring
 * case; string and null tokens are handled by the base class instead.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Features.NodeInformation;

using System.Collections.Generic;

namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// NodeInformationFilterType JSON converter
/// </summary>
public class NodeInformationFilterTypeConverter : JsonConverterBase<NodeInformationFilterType>
{
    protected override NodeInformationFilterType Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
        => RetrieveEnum<NodeInformationFilterType>(jObject, memberNames);
}
