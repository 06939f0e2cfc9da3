/*
 * Reads IMaximumResetTimes JSON into the concrete ISO 15765 MaximumResetTimes class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class MaximumResetTimesConverter : JsonConverterBase<IMaximumResetTimes, MaximumResetTimes>
    {
    }
}
