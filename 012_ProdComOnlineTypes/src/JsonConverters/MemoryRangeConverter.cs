using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// MemoryRange JSON converter
/// </summary>
public class MemoryRangeConverter : JsonConverterBase<IMemoryRange, MemoryRange> { }
