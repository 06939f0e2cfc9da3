using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Package;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc cref="JsonConverterBase{ITType}" />
public class GqlQueryConverter : JsonConverterBase<IGqlQuery>
{
    /// <inheritdoc />
    /// <exception cref="NotSupportedException">Always thrown as conversion of GQL queries is not supported.</exception>
    protected override IGqlQuery Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
        // Registering this converter makes every IGqlQuery read fail, so GQL queries must be built
        // by other means.
        throw new NotSupportedException();
    }
}
