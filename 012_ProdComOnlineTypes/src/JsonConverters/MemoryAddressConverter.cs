using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// MemoryAddress JSON converter
/// </summary>
public class MemoryAddressConverter : JsonConverterBase<IMemoryAddress, MemoryAddress> { }
