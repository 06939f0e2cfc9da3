/*
 * Reads the "Type" member of an output query object and turns the object into the matching Json or
 * Xml output query class.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Package;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc cref="JsonConverterBase{ITType}" />
public class OutputQueryConverter : JsonConverterBase<IOutputQuery>
{
    /// <inheritdoc />
    protected override IOutputQuery Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
        // Identify the type of output, and deserialize accordingly
        OutputType outputType = RetrieveEnum<OutputType>(jObject, memberNames, "Type");
        // Output has no Gql case, so any value other than Json or Xml throws
        // ArgumentOutOfRangeException.
        return outputType switch
        {
            OutputType.Json => jObject.ToObject<JsonOutputQuery>(),
            OutputType.Xml => jObject.ToObject<XmlOutputQuery>(),
            _ => throw new ArgumentOutOfRangeException("type", $"Unsupported '{nameof(OutputType)}': {outputType}")
        };
    }
}
