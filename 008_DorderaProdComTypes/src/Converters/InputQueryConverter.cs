/*
 * Reads the "Type" member of an input query object and turns the object into the matching concrete
 * query class, so a caller typed on IInputQuery gets a Json, Gql or Xml input query.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Package;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc cref="JsonConverterBase{ITType}" />
public class InputQueryConverter : JsonConverterBase<IInputQuery>
{
    /// <inheritdoc />
    protected override IInputQuery Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
        // Identify the type of input, and deserialize accordingly
        InputType inputType = RetrieveEnum<InputType>(jObject, memberNames, "Type");
        // Only these three InputType values map to a class; any other value ends in
        // ArgumentOutOfRangeException.
        return inputType switch
        {
            InputType.Json => jObject.ToObject<JsonInputQuery>(),
            InputType.Gql => jObject.ToObject<GqlInputQuery>(),
            InputType.Xml => jObject.ToObject<XmlInputQuery>(),
            _ => throw new ArgumentOutOfRangeException("type", $"Unsupported '{nameof(InputType)}': {inputType}")
        };
    }
}
