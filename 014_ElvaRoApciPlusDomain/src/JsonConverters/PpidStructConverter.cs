/*
 * Reads IPpidStruct JSON into the concrete J1587 PpidStruct class.
 */
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class PpidStructConverter : JsonConverterBase<IPpidStruct, PpidStruct>
    {
    }
}
