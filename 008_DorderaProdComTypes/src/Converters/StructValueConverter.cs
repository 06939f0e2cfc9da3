using System;
using System.Collections.Generic;
using System.Linq;
using Dordera.ProdCom.Types.Model.Value;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc />
public class StructValueConverter : JsonConverterBase<IReadOnlyDictionary<string, IValue>>
{
    /// <inheritdoc />
    protected override IReadOnlyDictionary<string, IValue> Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
        var dictionary = new Dictionary<string, IValue>();
        foreach (string memberName in memberNames)
        {
            // Searches only direct children, so a nested property with the same name does not
            // match; more than one match makes SingleOrDefault throw.
            var deserializedMemberValue = jObject
                .Properties()
                .Where(property => string.Equals(property.Name, memberName, StringComparison.OrdinalIgnoreCase))
                .SingleOrDefault()?
                .Value?
                .ToObject<JObject>();

            // A missing member leaves deserializedMemberValue null, and that null is passed on
            // unchecked.
            IReadOnlyList<string> innerMemberNames = GetMemberNames(deserializedMemberValue);

            // Keys keep the casing from memberNames; a repeated name makes Add throw
            // ArgumentException.
            dictionary.Add(memberName, GetValueType(deserializedMemberValue, innerMemberNames));
        }

        return dictionary;
    }
}
