/*
 * Reads IMidMswTuple JSON into the concrete J1587 MidMswTuple class.
 */
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class MidMswTupleConverter : JsonConverterBase<IMidMswTuple, MidMswTuple>
    {
    }
}
