using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Product;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// ProductId JSON converter
/// </summary>
public class ProductIdConverter : JsonConverterBase<IProductId, ProductId> { }
