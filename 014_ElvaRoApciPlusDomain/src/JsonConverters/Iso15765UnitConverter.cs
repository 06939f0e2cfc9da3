/*
 * Reads IUnit JSON into the concrete ISO 15765 Unit class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class Iso15765UnitConverter : JsonConverterBase<IUnit, Unit>
    {
    }
}
