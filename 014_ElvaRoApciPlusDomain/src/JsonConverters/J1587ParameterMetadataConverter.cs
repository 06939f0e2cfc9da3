/*
 * Reads IParameterMetadata JSON into the concrete J1587 ParameterMetadata model class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class J1587ParameterMetadataConverter : JsonConverterBase<IParameterMetadata, ParameterMetadata>
    {
    }
}
