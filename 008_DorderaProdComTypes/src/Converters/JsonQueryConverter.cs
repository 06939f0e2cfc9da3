using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Package;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc cref="JsonConverterBase{ITType}" />
public class JsonQueryConverter : JsonConverterBase<IJsonQuery>
{
    /// <inheritdoc />
    /// <exception cref="NotSupportedException">Always thrown as conversion of JSON queries is not supported.</exception>
    protected override IJsonQuery Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
        // Registering this converter makes every IJsonQuery read fail, so JSON queries must be
        // built by other means.
        throw new NotSupportedException();
    }
}
