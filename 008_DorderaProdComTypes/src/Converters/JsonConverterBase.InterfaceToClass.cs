using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
  /// <summary>
  /// Abstract <see cref="JsonConverterBase{TInterface, TClass}"/> implementation for cases where we connect an Interface to an Implementation (Class).
  /// </summary>
  public abstract class JsonConverterBase<TInterface, TClass> : JsonConverterBase<TInterface> where TClass : class, TInterface
  {
    /// <summary>
    /// Binds the object straight to TClass with default ToObject settings, without routing through
    /// this converter again.
    /// </summary>
    protected override TInterface Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
      return (TInterface)jObject.ToObject<TClass>();
    }
  }
}
