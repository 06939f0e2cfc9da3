using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// IRelationsResult JSON converter
/// </summary>
public class RelationsResultConverter : JsonConverterBase<IRelationsResult, RelationsResult> { }
