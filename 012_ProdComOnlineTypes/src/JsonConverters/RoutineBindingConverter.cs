using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Routine;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// RoutineBinding JSON converter
/// </summary>
public class RoutineBindingConverter : JsonConverterBase<IRoutineBinding, RoutineBinding> { }
