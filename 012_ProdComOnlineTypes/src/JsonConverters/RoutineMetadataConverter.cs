using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Routine;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// RoutineMetadata JSON converter
/// </summary>
public class RoutineMetadataConverter : JsonConverterBase<IRoutineMetadata, RoutineMetadata> { }
