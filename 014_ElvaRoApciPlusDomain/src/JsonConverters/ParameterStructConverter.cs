/*
 * Reads IParameterStruct JSON into the concrete J1587 ParameterStruct class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class ParameterStructConverter : JsonConverterBase<IParameterStruct, ParameterStruct>
    {
    }
}
