/*
 * Reads IPidStruct JSON into the concrete J1587 PidStruct class.
 */
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class PidStructConverter : JsonConverterBase<IPidStruct, PidStruct>
    {
    }
}
