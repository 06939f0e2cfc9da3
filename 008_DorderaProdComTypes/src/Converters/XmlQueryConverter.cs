using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Package;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc cref="JsonConverterBase{ITType}" />
public class XmlQueryConverter : JsonConverterBase<IXmlQuery>
{
    /// <inheritdoc />
    /// <exception cref="NotSupportedException">Always thrown as conversion of XML queries is not supported.</exception>
    protected override IXmlQuery Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
        // Registering this converter makes every IXmlQuery read fail, so XML queries must be built
        // by other means.
        throw new NotSupportedException();
    }
}
