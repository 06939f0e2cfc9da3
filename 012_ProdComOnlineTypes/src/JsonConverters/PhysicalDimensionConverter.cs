using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Value;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// PhysicalDimension JSON converter
/// </summary>
public class PhysicalDimensionConverter : JsonConverterBase<IPhysicalDimension, PhysicalDimension> { }
