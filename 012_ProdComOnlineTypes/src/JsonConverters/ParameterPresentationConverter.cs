using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Parameter;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// ParameterPresentation JSON converter
/// </summary>
public class ParameterPresentationConverter : JsonConverterBase<IParameterPresentation, ParameterPresentation> { }
