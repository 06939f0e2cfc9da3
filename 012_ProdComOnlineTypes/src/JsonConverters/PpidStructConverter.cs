using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// IPpidStruct JSON converter
/// </summary>
public class PpidStructConverter : JsonConverterBase<IPpidStruct, PpidStruct> { }
