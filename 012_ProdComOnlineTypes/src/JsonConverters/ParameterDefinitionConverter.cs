using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// ParameterDefinition JSON converter
/// </summary>
public class ParameterDefinitionConverter : JsonConverterBase<IParameterDefinition, ParameterDefinition> { }
