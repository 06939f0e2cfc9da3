/*
 * Picks the routine specification class by which properties the object has, so a caller typed on
 * IRoutineSpecification gets a protocol-specific object.
 */
using System.Collections.Generic;
using System.Linq;
using Dordera.ProdCom.Types.Model.Routine;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc cref="JsonConverterBase{ITType}" />
public class RoutineSpecificationConverter : JsonConverterBase<IRoutineSpecification>
{
    /// <inheritdoc />
    protected override IRoutineSpecification Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
        // Identify the type of protocol, and deserialize accordingly
        if (memberNames.Contains(nameof(Iso14229RoutineSpecification.DiagnosticObjectIdentifier).ToLowerInvariant()))
        {
            // The property names are lower-cased before the lookup, so this only matches if
            // memberNames holds lower-case names. This check runs first, so an object with both
            // keys becomes ISO14229.
            return jObject.ToObject<Iso14229RoutineSpecification>();
        }

        // Only reached when there is no diagnostic object identifier.
        if (memberNames.Contains(nameof(J1587RoutineSpecification.Value).ToLowerInvariant()))
        {
            return jObject.ToObject<J1587RoutineSpecification>();
        }

        // Neither key present yields null rather than an exception.
        return null;
    }
}
