/*
 * Maps any product identifier JSON straight onto the single concrete ProductIdentifier class, with
 * no type check.
 */
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc cref="JsonConverterBase{ProductIdentifier}" />
public class ProductIdentifierConverter : JsonConverterBase<IProductIdentifier>
{
    /// <inheritdoc />
    protected override IProductIdentifier Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
        // The member names are ignored here.
        return jObject.ToObject<ProductIdentifier>();
    }
}
