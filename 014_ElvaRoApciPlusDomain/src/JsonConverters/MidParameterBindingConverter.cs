/*
 * Reads IMidParameterBinding JSON into the concrete J1587 MidParameterBinding class.
 */
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class MidParameterBindingConverter : JsonConverterBase<IMidParameterBinding, MidParameterBinding>
    {
    }
}
