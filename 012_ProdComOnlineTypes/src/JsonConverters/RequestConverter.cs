/*
 * Uses the "Type" member of the JSON object as a RequestType discriminator and converts the object
 * to the matching request class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Features;
using ProdComOnline.Types.Features.NodeInformation;

using System;
using System.Collections.Generic;

namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// IRequest JSON converter
/// </summary>
public class RequestConverter : JsonConverterBase<IRequest>
{
    protected override IRequest Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
    {
        // A missing "Type" member throws here, before any conversion.
        var requestType = RetrieveEnum<RequestType>(jObject, memberNames, "Type");

        switch (requestType)
        {
            case RequestType.NodeInformation:
                // Converts without the supplied serializer, so its registered converters are not
                // applied.
                return jObject.ToObject<NodeInformationRequest>();

            // Only NodeInformation is handled; every other request type throws.
            default:
                throw new ArgumentOutOfRangeException(nameof(requestType), $"{requestType}");
        }
    }
}
