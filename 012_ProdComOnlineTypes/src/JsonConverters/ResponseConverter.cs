/*
 * Chooses the response class from the object's "Type" member, read as a RequestType value, and
 * converts the object to that class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Features;
using ProdComOnline.Types.Features.NodeInformation;

using System;
using System.Collections.Generic;

namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// IResponse JSON converter
/// </summary>
public class ResponseConverter : JsonConverterBase<IResponse>
{
    protected override IResponse Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
    {
        // A missing "Type" member throws before any conversion.
        var requestType = RetrieveEnum<RequestType>(jObject, memberNames, "Type");

        switch (requestType)
        {
            case RequestType.NodeInformation:
                // The supplied serializer is not passed, so its converters do not take part.
                return jObject.ToObject<NodeInformationResponse>();

            // Every type other than NodeInformation throws ArgumentOutOfRangeException.
            default:
                throw new ArgumentOutOfRangeException(nameof(requestType), $"{requestType}");
        }
    }
}
