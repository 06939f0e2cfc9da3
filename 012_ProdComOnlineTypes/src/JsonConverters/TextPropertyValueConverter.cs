using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ProdComOnline.Types.Domain.Text;


namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// TextPropertyValue JSON converter
/// </summary>
public class TextPropertyValueConverter : JsonConverterBase<ITextPropertyValue, TextPropertyValue> { }
