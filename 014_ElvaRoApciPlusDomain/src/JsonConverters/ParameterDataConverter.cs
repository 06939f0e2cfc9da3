/*
 * Reads IParameterData JSON into the concrete J1587 ParameterData class.
 */
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class ParameterDataConverter : JsonConverterBase<IParameterData, ParameterData>
    {
    }
}
