/*
 * Provides the shared Newtonsoft.Json read path for the project's converters. ReadJson handles
 * null, string and array tokens itself and hands each JSON object to the abstract Deserialize
 * together with its lowercased member names. Subclasses either map an interface to one concrete
 * class, or read a discriminator enum with RetrieveEnum and pick a concrete type. CanConvert
 * accepts T and every type assignable to it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ProdComOnline.Types.JsonConverters;

/// <summary>
/// Base class for common JSON converters
/// </summary>
public abstract class JsonConverterBase<T> : JsonConverter
{
    /// <summary>
    /// Receives one loaded JSON object and the names from GetMemberNames, and builds the T it
    /// describes.
    /// </summary>
    protected abstract T Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer);

    /// <summary>
    /// Reached only for non-empty JSON arrays read into an enum or nullable enum type; returns null
    /// unless overridden.
    /// </summary>
    protected virtual object DeserializeEnum(JArray jArray)
        => default;

    /// <summary>
    /// Read JSON
    /// </summary>
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }
        else if (reader.TokenType == JsonToken.String)
        {
            var value = reader.Value.ToString();

            var underlyingType = objectType;
            // Unwraps Nullable<TEnum> so the string can still be parsed into the enum behind a
            // nullable target.
            if (underlyingType.IsGenericType && typeof(Nullable<>).IsAssignableFrom(underlyingType.GetGenericTypeDefinition()))
            {
                underlyingType = objectType.GetGenericArguments()[0];
            }

            if (underlyingType.IsEnum)
            {
                // Matching ignores case; a name the enum does not define makes Enum.Parse throw.
                return Enum.Parse(underlyingType, value, ignoreCase: true);
            }

            // Non-enum targets get the raw string back unchanged.
            return value;
        }
        else if (objectType.IsGenericType
            && typeof(IEnumerable<>).IsAssignableFrom(objectType.GetGenericTypeDefinition())
            && !typeof(IDictionary).IsAssignableFrom(objectType)
            && !typeof(IReadOnlyDictionary<,>).IsAssignableFrom(objectType.GetGenericTypeDefinition()))
        {
            // https://www.newtonsoft.com/json/help/html/T_Newtonsoft_Json_Linq_JContainer.htm
            // JArray: Represents a JSON array // check first as JArray inherits from JContrainer
            // JObject // Represents a JSON object. JObject inherits from JContainer which inherits from JToken
            var jArray = JArray.Load(reader);
            var list = new List<T>();
            // Elements that are not objects, such as numbers or nested arrays, are skipped; an
            // empty array yields an empty list.
            foreach (var jObject in jArray.OfType<JObject>())
            {
                var item = Deserialize(jObject, GetMemberNames(jObject), serializer);
                list.Add(item);
            }
            return list;
        }
        else if (reader.TokenType == JsonToken.StartArray)
        {
            var jArray = JArray.Load(reader);

            // An empty array yields null rather than an empty collection.
            if (jArray == null || !jArray.Any())
            {
                return null;
            }

            var underlyingType = objectType;
            if (underlyingType.IsGenericType && typeof(Nullable<>).IsAssignableFrom(underlyingType.GetGenericTypeDefinition()))
            {
                underlyingType = objectType.GetGenericArguments()[0];
            }

            if (underlyingType.IsEnum)
            {
                return DeserializeEnum(jArray);
            }

            // Arrays read into any other target type produce null.
            return default;
        }
        else
        {
            // Every remaining token is loaded as a JSON object, so the reader must be positioned
            // on one.
            var jObject = JObject.Load(reader);
            return Deserialize(jObject, GetMemberNames(jObject), serializer);
        }
    }

    /// <summary>
    /// Names are lowercased and deduplicated, e.g. an object with both "Type" and "type" gives
    /// ["type"]. A null object gives an empty list. Callers compare names ignoring case, so the
    /// lowercasing does not change lookups.
    /// </summary>
    protected IReadOnlyList<string> GetMemberNames(JObject jObject)
    {
        if (jObject == null) { return new List<string>(0); }

        return
            jObject.Properties().Select(x => x.Name.ToLowerInvariant()).Distinct().ToList();
    }

    /// <summary>
    /// Write JSON
    /// </summary>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        => serializer.Serialize(writer, value);

    /// <summary>
    /// Can convert type
    /// </summary>
    public override bool CanConvert(Type objectType)
        => typeof(T).IsAssignableFrom(objectType);

    /// <summary>
    /// Retrieve an Enum from the JObject
    /// </summary>
    protected static TEnum RetrieveEnum<TEnum>(JObject jObject, IReadOnlyList<string> memberNames, string memberName = null)
        where TEnum : Enum
    {
        // With no member name given, the enum's own type name is used, e.g.
        // RetrieveEnum<PolicyFlags> looks for a PolicyFlags member.
        if (string.IsNullOrWhiteSpace(memberName))
        {
            memberName = typeof(TEnum).Name;
        }

        // A missing member throws ArgumentOutOfRangeException instead of yielding a default value.
        if (!memberNames.Contains(memberName, StringComparer.OrdinalIgnoreCase))
        {
            throw new ArgumentOutOfRangeException("JObject does NOT contain: " + memberName);
        }

        var enumAsString = jObject.GetValue(memberName, StringComparison.OrdinalIgnoreCase).Value<string>();
        // The member is read as a string and parsed ignoring case, so "iso14229" and "Iso14229"
        // both give Iso14229; a numeric value such as 2 becomes "2" and parses to the member with
        // underlying value 2.
        return (TEnum)Enum.Parse(typeof(TEnum), enumAsString, true);
    }
}

/// <summary>
/// Base class for common JSON converters
/// </summary>
public abstract class JsonConverterBase<TInterface, TClass> : JsonConverterBase<TInterface>
    where TClass : class, TInterface
{
    /// <summary>
    /// Converts the whole object to TClass; the supplied serializer is not passed on, so its
    /// settings and converters are not used.
    /// </summary>
    protected override TInterface Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
        => jObject.ToObject<TClass>();
}

/// <summary>
/// Base class for common JSON converters of Enum values
/// </summary>
public abstract class JsonConverterEnumBase<TEnum> : JsonConverterBase<TEnum>
    where TEnum : Enum
{
    protected override TEnum Deserialize(JObject jObject, IReadOnlyList<string> memberNames, JsonSerializer serializer)
        => jObject.ToObject<TEnum>();
}
