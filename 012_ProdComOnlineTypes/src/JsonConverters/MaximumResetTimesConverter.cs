using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Hardware;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// MaximumResetTimes JSON converter
/// </summary>
public class MaximumResetTimesConverter : JsonConverterBase<IMaximumResetTimes, MaximumResetTimes> { }
