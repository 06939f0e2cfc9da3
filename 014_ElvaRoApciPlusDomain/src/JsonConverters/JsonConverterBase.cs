/*
 * Shared Newtonsoft.Json converter logic. ReadJson dispatches on the incoming token. A JSON null
 * gives null, and a bare string gives an enum when the target is an enum or nullable enum. A
 * generic collection of T is read element by element, and an array aimed at an enum goes through
 * DeserializeEnum. Any other token is loaded as a JObject and passed, with its lowercased member
 * names, to the subclass's Deserialize. The two-parameter variant implements Deserialize by
 * materializing a concrete class for an interface. Writing is handed back to the serializer
 * unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// ReSharper disable SuggestBaseTypeForParameter
namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public abstract class JsonConverterBase<T> : JsonConverter
    {
        protected abstract T Deserialize(JObject jObject, IReadOnlyList<string> memberNames, Newtonsoft.Json.JsonSerializer serializer);

        /// <summary>
        /// Subclasses can override this to map a JSON array onto an enum value; by default it
        /// yields null.
        /// </summary>
        protected virtual object DeserializeEnum(JArray jArray) => null;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JObject retrieve()
            {
                return JObject.Load(reader);
            }

            if (reader.TokenType == JsonToken.String)
            {
                var textValue = reader.Value.ToString();
                var realType = objectType;
                // For a nullable target such as PolicyFlags?, the underlying enum type is used so
                // the text can still be parsed, ignoring case.
                if (realType.IsGenericType &&
                    typeof(Nullable<>).IsAssignableFrom(realType.GetGenericTypeDefinition()))
                {
                    realType = objectType.GetGenericArguments()[0];
                }

                if (realType.IsEnum)
                {
                    // ReSharper disable once AssignNullToNotNullAttribute
                    return Enum.Parse(realType, textValue, true);
                }

                // A non-enum target gets the raw text back, whatever objectType is.
                return textValue;
            }

            // This check runs before the StartArray check. Any generic IEnumerable<T> target that
            // is not a dictionary is read as an array, and only object elements are kept. For
            // example, [{...}, 5, {...}] yields a List<T> of two items.
            if (objectType.IsGenericType &&
                typeof(IEnumerable<T>).IsAssignableFrom(objectType) &&
                !typeof(IDictionary).IsAssignableFrom(objectType) &&
                !typeof(IReadOnlyDictionary<,>).IsAssignableFrom(objectType.GetGenericTypeDefinition()))
            {
                var array = JArray.Load(reader);

                var enumerable = new List<T>();
                foreach (var item in array.OfType<JObject>())
                {
                    var nestedMemberNames = GetMemberNames(item);
                    var nested = Deserialize(item, nestedMemberNames, serializer);
                    enumerable.Add(nested);
                }

                return enumerable;
            }

            if (reader.TokenType == JsonToken.StartArray)
            {
                var array = JArray.Load(reader);
                // An empty array yields null.
                if (array == null || !array.Any())
                {
                    return null;
                }

                var realType = objectType;
                if (realType.IsGenericType && typeof(Nullable<>).IsAssignableFrom(realType.GetGenericTypeDefinition()))
                {
                    realType = objectType.GetGenericArguments()[0];
                }

                // Only enum targets reach DeserializeEnum; arrays aimed at anything else yield
                // null.
                if (realType.IsEnum)
                {
                    return DeserializeEnum(array);
                }

                return null;
            }

            // Any remaining token, typically StartObject, is loaded as a JObject.
            var jObject = retrieve();
            var memberNames = GetMemberNames(jObject);
            return Deserialize(jObject, memberNames, serializer);
        }

        protected IReadOnlyList<string> GetMemberNames(JObject jObject)
        {
            if (jObject == null)
            {
                return new List<string>(0);
            }
            // Names are lowercased and deduplicated, so "Type" and "type" count once; a null
            // object gives an empty list.
            return jObject.Properties().Select(x => x.Name.ToLowerInvariant()).Distinct().ToList();
        }

        public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        /// <summary>
        /// Matches T and any type assignable to it, so an interface converter also claims its
        /// concrete classes.
        /// </summary>
        public override bool CanConvert(Type objectType) => typeof(T).IsAssignableFrom(objectType);

        /// <summary>
        /// Looks up memberName case-insensitively; it defaults to the enum type's own name. A
        /// missing member throws ArgumentOutOfRangeException, and the member's string value is
        /// parsed as TEnum, ignoring case.
        /// </summary>
        protected static TEnum RetrieveEnum<TEnum>(JObject jObject, IReadOnlyList<string> memberNames, string memberName = null)
            where TEnum : Enum
        {
            if (string.IsNullOrWhiteSpace(memberName))
            {
                memberName = typeof(TEnum).Name;
            }

            if (!memberNames.Contains(memberName, StringComparer.OrdinalIgnoreCase))
            {
                throw new ArgumentOutOfRangeException($"JObject does NOT contain: {memberName}");
            }

            var strValue = jObject.GetValue(memberName, StringComparison.OrdinalIgnoreCase).Value<string>();
            return (TEnum) Enum.Parse(typeof(TEnum), strValue, true);
        }
    }

    /// <summary>
    /// Deserialize materializes TClass with ToObject, without the serializer argument, and returns
    /// it as TInterface; the member names are not used.
    /// </summary>
    public abstract class JsonConverterBase<TInterface, TClass> : JsonConverterBase<TInterface>
        where TClass : class, TInterface
    {
        protected override TInterface Deserialize(JObject jObject, IReadOnlyList<string> memberNames, Newtonsoft.Json.JsonSerializer serializer)
            => jObject.ToObject<TClass>();
    }
}
