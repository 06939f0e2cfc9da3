/*
 * Reads IUnit JSON into the concrete J1587 Unit class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class J1587UnitConverter : JsonConverterBase<IUnit, Unit>
    {
    }
}
