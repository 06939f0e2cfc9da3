/*
 * Base Newtonsoft.Json converter that turns JSON into instances of T. Subclasses choose the
 * concrete class through Deserialize and, for enum arrays, through DeserializeEnum. ReadJson
 * routes on token and target type: a null token, a string token, a collection target, an array
 * token for an enum target, and finally a single object. Member names reach subclasses
 * lower-cased, so they can test for keys with a plain Contains. RetrieveEnum and GetValueType
 * provide shared lookups for type discriminators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Value;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValueType = Dordera.ProdCom.Types.Model.Value.ValueType;

namespace Dordera.ProdCom.Types.Converters
{
  /// <summary>
  /// Custom <see cref="JsonConverter"/> implementation.
  /// </summary>
  public abstract class JsonConverterBase<T> : JsonConverter
  {
    /// <summary>
    /// Builds one T from a JSON object; memberNames holds that object's keys lower-cased and
    /// de-duplicated, as GetMemberNames produces them.
    /// </summary>
    protected abstract T Deserialize(JObject jObject, IReadOnlyList<string> memberNames);

    /// <summary>
    /// Called only for a non-empty array read into an enum or nullable enum target; because the
    /// base returns null, such targets read as null unless a subclass overrides this.
    /// </summary>
    protected virtual object DeserializeEnum(JArray jArray)
    {
      return null;
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      if (reader.TokenType == JsonToken.Null)
      {
        return null;
      }
      if (reader.TokenType == JsonToken.String)
      {
        var value = reader.Value.ToString();
        var type = objectType;
        // Unwraps Nullable<TEnum> so a string bound for a nullable enum is still parsed
        // case-insensitively, e.g. "unknown" read into FaultReadoutType? gives
        // FaultReadoutType.Unknown.
        if (type.IsGenericType && typeof(Nullable<>).IsAssignableFrom(type.GetGenericTypeDefinition()))
        {
          type = objectType.GetGenericArguments()[0];
        }
        return type.IsEnum
          ? System.Enum.Parse(type, value, true)
          : value;
      }
      // This check runs before the array-token check, so these targets never reach the enum
      // branch. A generic target that passes the IEnumerable<> test and is not a dictionary is
      // read as an array, with each object element going through Deserialize. Non-object elements
      // are skipped, e.g. [{...}, 5, {...}] yields a List<T> of two items.
      if (objectType.IsGenericType && typeof(IEnumerable<>).IsAssignableFrom(objectType.GetGenericTypeDefinition()) && !typeof(System.Collections.IDictionary).IsAssignableFrom(objectType) && !typeof(System.Collections.Generic.IReadOnlyDictionary<,>).IsAssignableFrom(objectType.GetGenericTypeDefinition()))
      {
        var jArray = JArray.Load(reader);
        var tList = new List<T>();
        foreach (var jObject in jArray.OfType<JObject>())
        {
          var tItem = Deserialize(jObject, GetMemberNames(jObject));
          tList.Add(tItem);
        }
        return tList;
      }
      if (reader.TokenType == JsonToken.StartArray)
      {
        var jArray = JArray.Load(reader);
        // An empty array gives null rather than an empty value.
        if (jArray == null || !jArray.Any())
        {
          return null;
        }
        var type = objectType;
        if (type.IsGenericType && typeof(Nullable<>).IsAssignableFrom(type.GetGenericTypeDefinition()))
        {
          type = objectType.GetGenericArguments()[0];
        }
        return type.IsEnum
          ? DeserializeEnum(jArray)
          : null;
      }
      // Anything else must be a JSON object; JObject.Load throws otherwise, for example on a
      // number token.
      var jsonObject = JObject.Load(reader);
      return Deserialize(jsonObject, GetMemberNames(jsonObject));
    }

    /// <summary>
    /// Retrieve <see cref="JObject"/> member (key) NAMES, normalize (report) names as "lower-case" invariant, and de-duplicate entries.
    /// </summary>
    /// <param name="jObject">optional input <see cref="JObject"/>.</param>
    /// <returns>The distinct lower-case member names, or an empty list if no <see cref="JObject"/> was given.</returns>
    protected IReadOnlyList<string> GetMemberNames(JObject jObject)
    {
      // Example: keys "Mid" and "mid" both become "mid" and are listed once.
      return jObject == null
        ? new List<string>(0)
        : jObject.Properties()
          .Select(x => x.Name.ToLowerInvariant())
          .Distinct()
          .ToList();
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      serializer.Serialize(writer, value);
    }

    public override bool CanConvert(Type objectType)
    {
      // Claims T and every type assignable to it, including classes that implement T.
      return typeof(T).IsAssignableFrom(objectType);
    }

    protected static CommunicationProtocol GetCommunicationProtocol(JObject jObject, IReadOnlyList<string> memberNames)
    {
      return RetrieveEnum<CommunicationProtocol>(jObject, memberNames);
    }

    protected static TEnum RetrieveEnum<TEnum>(JObject jObject, IReadOnlyList<string> memberNames, string memberName = null) where TEnum : System.Enum
    {
      // With no explicit name, the enum type's own name is the key, e.g.
      // RetrieveEnum<PackageRequestType> would look for "PackageRequestType".
      if (string.IsNullOrWhiteSpace(memberName))
      {
        memberName = typeof(TEnum).Name;
      }

      // The comparison ignores case, so it works against the lower-cased names from
      // GetMemberNames; a missing member throws before any parsing.
      if (!System.Linq.Enumerable.Contains(memberNames, memberName, System.StringComparer.OrdinalIgnoreCase))
      {
        throw new System.ArgumentOutOfRangeException($"JObject does NOT contain: {memberName}");
      }

      var enumText = jObject.GetValue(memberName, System.StringComparison.OrdinalIgnoreCase).Value<string>();
      // Parsing also ignores case, but text that names no enum member makes Enum.Parse throw.
      return (TEnum)System.Enum.Parse(typeof(TEnum), enumText, true);
    }

    protected static IValue GetValueType(JObject jObject, IReadOnlyList<string> memberNames)
    {
      var key = $"{nameof(IValue.Type)}".ToLowerInvariant();
      if (!memberNames.Contains(key))
      {
        // A missing type member is reported as null rather than as an exception.
        return null;
      }
      // The lookup ignores case, so a member spelled "Type" or "type" both match the check above.
      var type = jObject.GetValue(key, StringComparison.OrdinalIgnoreCase)?.ToString();
      
      if (String.IsNullOrWhiteSpace(type)) throw new ArgumentOutOfRangeException("valueType", $"Value Type can NOT be Empty.");
      // Unlike the key lookup, these comparisons are exact, so "array" matches none of them and
      // reaches the exception below.
      if (type.Equals("Array")) return jObject.ToObject<ArrayValue>();
      if (type.Equals("Axis")) return jObject.ToObject<AxisValue>();
      if (type.Equals("Bitfield")) return jObject.ToObject<BitfieldValue>();
      if (type.Equals("Blob")) return jObject.ToObject<BlobValue>();
      if (type.Equals("Enum")) return jObject.ToObject<EnumValue>();
      if (type.Equals("Matrix")) return jObject.ToObject<MatrixValue>();
      if (type.Equals("String")) return jObject.ToObject<StringValue>();
      if (type.Equals("Struct")) return jObject.ToObject<StructValue>();
      if (type.Equals("Bool")) return jObject.ToObject<BoolValue>();
      if (type.Equals("SByte")) return jObject.ToObject<SByteValue>();
      if (type.Equals("Byte")) return jObject.ToObject<ByteValue>();
      if (type.Equals("UShort")) return jObject.ToObject<UShortValue>();
      if (type.Equals("Short")) return jObject.ToObject<ShortValue>();
      if (type.Equals("UInteger")) return jObject.ToObject<UIntegerValue>();
      if (type.Equals("Integer")) return jObject.ToObject<IntegerValue>();
      if (type.Equals("ULong")) return jObject.ToObject<ULongValue>();
      if (type.Equals("Long")) return jObject.ToObject<LongValue>();
      if (type.Equals("Float")) return jObject.ToObject<FloatValue>();
      if (type.Equals("Double")) return jObject.ToObject<DoubleValue>();
      throw new ArgumentOutOfRangeException($"Uknown {nameof(ValueType)}: '{type}'.");
    }
  }
}
