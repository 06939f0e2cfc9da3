/*
 * Chooses the parameter identifier class from the object's Type value, compared after
 * lower-casing, so "PID" and "pid" both give PidParameterIdentifier and "Doid" gives
 * CodeParameterIdentifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dordera.ProdCom.Types.Model.Parameter;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
  public class ParameterIdentifierConverter : JsonConverterBase<IParameterIdentifier>
  {
    protected override IParameterIdentifier Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
      if (memberNames.Contains(nameof(IParameterIdentifier.Type).ToLowerInvariant()))
      {
        // The key is looked up ignoring case, so any casing of "type" is read.
        var type = jObject.GetValue(nameof(IParameterIdentifier.Type), StringComparison.OrdinalIgnoreCase)?.ToString().ToLowerInvariant();
        if (type == null) return null;
        if (type.Equals("Pid".ToLowerInvariant())) return jObject.ToObject<PidParameterIdentifier>();
        if (type.Equals("Ppid".ToLowerInvariant())) return jObject.ToObject<PpidParameterIdentifier>();
        if (type.Equals("Doid".ToLowerInvariant())) return jObject.ToObject<CodeParameterIdentifier>();
        if (type.Equals("Pgn".ToLowerInvariant())) return jObject.ToObject<PgnParameterIdentifier>();
      }
      // A missing type key, or a value other than the four listed, yields null rather than an
      // exception.
      return null;
    }
  }
}
