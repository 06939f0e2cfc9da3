/*
 * Reads IParameterPropertiesData JSON into the concrete J1587 ParameterPropertiesData class.
 */
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class ParameterPropertiesDataConverter : JsonConverterBase<IParameterPropertiesData, ParameterPropertiesData>
    {
    }
}
