/*
 * Reads IMainSoftware JSON into the concrete J1587 MainSoftware class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class J1587MainSoftwareConverter : JsonConverterBase<IMainSoftware, MainSoftware>
    {
    }
}
