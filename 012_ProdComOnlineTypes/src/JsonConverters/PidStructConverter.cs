using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// IPidStruct JSON converter
/// </summary>
public class PidStructConverter : JsonConverterBase<IPidStruct, PidStruct> { }
