using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// ParameterMetadata JSON converter
/// </summary>
public class ParameterMetadataConverter : JsonConverterBase<IParameterMetadata, ParameterMetadata> { }
