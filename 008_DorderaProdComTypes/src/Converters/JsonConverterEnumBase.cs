using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
  /// <summary>
  /// Abstract <see cref="JsonConverterEnumBase{TEnum}"/> implementation for cases where we convert to an <see cref="System.Enum"/> from corresponding JSON.
  /// </summary>
  public abstract class JsonConverterEnumBase<TEnum> : JsonConverterBase<TEnum> where TEnum : System.Enum
  {
    /// <summary>
    /// Maps a JSON object to TEnum; array input goes through DeserializeEnum instead.
    /// </summary>
    protected override TEnum Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
      return jObject.ToObject<TEnum>();
    }
  }
}
