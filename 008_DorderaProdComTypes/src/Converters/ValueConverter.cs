/*
 * Turns a JSON object into an IValue through the shared base-class helper.
 */
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Value;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc />
public class ValueConverter : JsonConverterBase<IValue>
{
    /// <inheritdoc />
    protected override IValue Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
        // StructValueConverter calls the same helper for each member.
        return GetValueType(jObject, memberNames);
    }
}
