/*
 * Supplies System.Text.Json metadata for three caption types (Apci_CommonSidCaption,
 * Apci_EnumCaption, Apci_EnumValueCaption) and exposes cached type-info properties for those and
 * for Apci_FmiCaption. Each Create_ method first asks whether the options carry a runtime custom
 * converter for the type. If they do not, it builds object info that pairs a parameterless
 * constructor, a lazily run property initializer and a direct serialize handler. The property
 * initializers give the getters and setters used for reading and for the general path. The
 * serialize handlers write each object themselves, using the shared PropName_ names in a fixed
 * order.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json
{
    internal partial class Tea2DatabaseCaptionJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Two branches can produce the result. In the first, the helper supplies type info built
        /// around a runtime custom converter from the options. In the second, object metadata is
        /// assembled here and the property list is deferred to Apci_CommonSidCaptionPropInit.
        /// </summary>
        private JsonTypeInfo<Apci_CommonSidCaption> Create_Apci_CommonSidCaption(JsonSerializerOptions options)
        {
            // A true result means jsonTypeInfo already came from the helper, so the object
            // metadata block is skipped. A false result means the block must assign jsonTypeInfo
            // before the shared lines below it.
            if (!TryGetTypeInfoForRuntimeCustomConverter<Apci_CommonSidCaption>(options, out JsonTypeInfo<Apci_CommonSidCaption> jsonTypeInfo))
            {
                // With no parameterized constructor, reading JSON creates an empty instance and
                // then fills it through the property setters. The property initializer is a lambda
                // that captures options, so the three property descriptions are only built when
                // the metadata is first needed.
                JsonObjectInfoValues<Apci_CommonSidCaption> objectInfo = new JsonObjectInfoValues<Apci_CommonSidCaption>
                {
                    ObjectCreator = static () => new Apci_CommonSidCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_CommonSidCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(Apci_CommonSidCaption).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_CommonSidCaptionSerializeHandler
                };

                // The returned info is bound to these options and holds the creator, the deferred
                // initializer and the direct serialize handler set above.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Apci_CommonSidCaption>(options, objectInfo);
                // A null NumberHandling sets no type-level override, so number reading and writing
                // follow the options for this type.
                jsonTypeInfo.NumberHandling = null;
            }
            // This runs on both branches, so even converter-based info records this context as the
            // resolver that produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Returns three descriptors, one each for SidNumber, Language and SidCaption, in that
        /// order, which is also the order the serialize handler writes them.
        /// </summary>
        private static JsonPropertyInfo[] Apci_CommonSidCaptionPropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[3];

            // Converter is null, so the options supply the default converter for short.
            // PropertyName is the CLR name, and JsonPropertyName is null because no attribute
            // renames the property.
            JsonPropertyInfoValues<short> info0 = new JsonPropertyInfoValues<short>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_CommonSidCaption),
                Converter = null,
                Getter = static (obj) => ((Apci_CommonSidCaption)obj).SidNumber,
                Setter = static (obj, value) => ((Apci_CommonSidCaption)obj).SidNumber = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SidNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_CommonSidCaption).GetProperty("SidNumber", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(short), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Each descriptor is bound to the same options and stored at the index matching its
            // declaration position.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<short>(options, info0);

            // Language is a byte, so it travels as a JSON number from 0 to 255, not as text.
            JsonPropertyInfoValues<byte> info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_CommonSidCaption),
                Converter = null,
                Getter = static (obj) => ((Apci_CommonSidCaption)obj).Language,
                Setter = static (obj, value) => ((Apci_CommonSidCaption)obj).Language = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_CommonSidCaption).GetProperty("Language", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            // The setter assigns whatever the reader produced, so a JSON null leaves SidCaption
            // null rather than empty.
            JsonPropertyInfoValues<string> info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_CommonSidCaption),
                Converter = null,
                Getter = static (obj) => ((Apci_CommonSidCaption)obj).SidCaption,
                Setter = static (obj, value) => ((Apci_CommonSidCaption)obj).SidCaption = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SidCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_CommonSidCaption).GetProperty("SidCaption", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);
            return properties;
        }
        /// <summary>
        /// Writes the object straight to the writer without going through the property descriptors.
        /// The key order is fixed: SidNumber, Language, SidCaption.
        /// </summary>
        private void Apci_CommonSidCaptionSerializeHandler(Utf8JsonWriter writer, Apci_CommonSidCaption value)
        {
            // A null instance becomes the JSON literal null rather than an empty object.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            // The short is widened to int to use that WriteNumber overload. Every short fits, so
            // -5 is written as -5 and 32767 as 32767.
            writer.WriteNumber(PropName_SidNumber, (int)value.SidNumber);
            // The byte is widened to int so it is written as a number. For example, Language 7
            // appears as 7.
            writer.WriteNumber(PropName_Language, (int)value.Language);
            // The key is always present. A null caption writes "SidCaption":null, and an empty
            // string writes "".
            if (value.SidCaption != null)
            {
                writer.WriteString(PropName_SidCaption, value.SidCaption);
            }
            else
            {
                writer.WriteNull(PropName_SidCaption);
            }

            // Closes the object opened above. Every path after the null check reaches this line
            // exactly once.
            writer.WriteEndObject();
        }

        /// <summary>
        /// The type info is fetched once through Options.GetTypeInfo, cast, and kept in
        /// _Apci_EnumCaption for later calls. ??= is not atomic, so two first calls at the same
        /// moment may each fetch it, and the last store wins.
        /// </summary>
        public JsonTypeInfo<Apci_EnumCaption> Apci_EnumCaption => _Apci_EnumCaption ??= (JsonTypeInfo<Apci_EnumCaption>)Options.GetTypeInfo(typeof(Apci_EnumCaption));
        /// <summary>
        /// Follows the same two-branch pattern as Create_Apci_CommonSidCaption, but for
        /// Apci_EnumCaption with its own initializer and serialize handler.
        /// </summary>
        private JsonTypeInfo<Apci_EnumCaption> Create_Apci_EnumCaption(JsonSerializerOptions options)
        {
            // When the helper reports a runtime converter, its info is used as is and none of the
            // object metadata below is built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<Apci_EnumCaption>(options, out JsonTypeInfo<Apci_EnumCaption> jsonTypeInfo))
            {
                // Deserialization creates an empty Apci_EnumCaption and fills it through setters,
                // because no parameterized creator is given.
                JsonObjectInfoValues<Apci_EnumCaption> objectInfo = new JsonObjectInfoValues<Apci_EnumCaption>
                {
                    ObjectCreator = static () => new Apci_EnumCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_EnumCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(Apci_EnumCaption).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_EnumCaptionSerializeHandler
                };

                // Binds the assembled metadata to the options passed in. The property array is
                // still deferred until first use.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Apci_EnumCaption>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            // The origin is stamped on both branches, matching the other Create_ methods.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Describes EnumCode (int), Language (byte) and EnumCaption (string) in the order the
        /// handler writes them.
        /// </summary>
        private static JsonPropertyInfo[] Apci_EnumCaptionPropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[3];

            // EnumCode uses the default int converter from the options, since Converter is null.
            JsonPropertyInfoValues<int> info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_EnumCaption),
                Converter = null,
                Getter = static (obj) => ((Apci_EnumCaption)obj).EnumCode,
                Setter = static (obj, value) => ((Apci_EnumCaption)obj).EnumCode = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "EnumCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_EnumCaption).GetProperty("EnumCode", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 0 holds EnumCode, matching its first position in the written object.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            // This Language descriptor belongs to Apci_EnumCaption and casts to that type, even
            // though the property name matches the one in Apci_CommonSidCaption.
            JsonPropertyInfoValues<byte> info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_EnumCaption),
                Converter = null,
                Getter = static (obj) => ((Apci_EnumCaption)obj).Language,
                Setter = static (obj, value) => ((Apci_EnumCaption)obj).Language = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_EnumCaption).GetProperty("Language", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            // A JSON null for EnumCaption is stored as null because the setter passes the value
            // through unchanged.
            JsonPropertyInfoValues<string> info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_EnumCaption),
                Converter = null,
                Getter = static (obj) => ((Apci_EnumCaption)obj).EnumCaption,
                Setter = static (obj, value) => ((Apci_EnumCaption)obj).EnumCaption = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "EnumCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_EnumCaption).GetProperty("EnumCaption", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);
            return properties;
        }
        /// <summary>
        /// Direct writer for Apci_EnumCaption that bypasses the descriptors. It keeps the key order
        /// EnumCode, Language, EnumCaption.
        /// </summary>
        private void Apci_EnumCaptionSerializeHandler(Utf8JsonWriter writer, Apci_EnumCaption value)
        {
            // A null reference produces JSON null instead of an object.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            // EnumCode is already an int, so it needs no widening. For example, 1024 is written as
            // 1024.
            writer.WriteNumber(PropName_EnumCode, value.EnumCode);
            // The byte is widened to int, so 0 to 255 appears as a plain number.
            writer.WriteNumber(PropName_Language, (int)value.Language);
            // A null caption still writes its key, with a null value, so readers always see all
            // three keys.
            if (value.EnumCaption != null)
            {
                writer.WriteString(PropName_EnumCaption, value.EnumCaption);
            }
            else
            {
                writer.WriteNull(PropName_EnumCaption);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Lazily fetches and caches the Apci_EnumValueCaption info in _Apci_EnumValueCaption. Only
        /// the first non-racing access calls Options.GetTypeInfo.
        /// </summary>
        public JsonTypeInfo<Apci_EnumValueCaption> Apci_EnumValueCaption => _Apci_EnumValueCaption ??= (JsonTypeInfo<Apci_EnumValueCaption>)Options.GetTypeInfo(typeof(Apci_EnumValueCaption));
        /// <summary>
        /// Builds the metadata for Apci_EnumValueCaption, either through a runtime converter or
        /// through four property descriptors.
        /// </summary>
        private JsonTypeInfo<Apci_EnumValueCaption> Create_Apci_EnumValueCaption(JsonSerializerOptions options)
        {
            // A successful lookup skips the object metadata block and keeps the converter-based
            // info.
            if (!TryGetTypeInfoForRuntimeCustomConverter<Apci_EnumValueCaption>(options, out JsonTypeInfo<Apci_EnumValueCaption> jsonTypeInfo))
            {
                // The parameterless creator plus setters is the only construction route offered
                // for reading.
                JsonObjectInfoValues<Apci_EnumValueCaption> objectInfo = new JsonObjectInfoValues<Apci_EnumValueCaption>
                {
                    ObjectCreator = static () => new Apci_EnumValueCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_EnumValueCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(Apci_EnumValueCaption).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_EnumValueCaptionSerializeHandler
                };

                // The resulting info holds the deferred initializer, so the four descriptors are
                // created on demand.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Apci_EnumValueCaption>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Returns four descriptors: EnumCode (int), EnumValueCode (byte), Language (byte) and
        /// EnumCaption text in EnumValueCaption.
        /// </summary>
        private static JsonPropertyInfo[] Apci_EnumValueCaptionPropInit(JsonSerializerOptions options)
        {
            // The array length must match the four assignments below, or unfilled slots would
            // remain null.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[4];

            JsonPropertyInfoValues<int> info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_EnumValueCaption),
                Converter = null,
                Getter = static (obj) => ((Apci_EnumValueCaption)obj).EnumCode,
                Setter = static (obj, value) => ((Apci_EnumValueCaption)obj).EnumCode = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "EnumCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_EnumValueCaption).GetProperty("EnumCode", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            // EnumValueCode is a byte, so values are limited to 0 through 255 and are read and
            // written as JSON numbers.
            JsonPropertyInfoValues<byte> info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_EnumValueCaption),
                Converter = null,
                Getter = static (obj) => ((Apci_EnumValueCaption)obj).EnumValueCode,
                Setter = static (obj, value) => ((Apci_EnumValueCaption)obj).EnumValueCode = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "EnumValueCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_EnumValueCaption).GetProperty("EnumValueCode", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            // A second byte property. It uses the same default converter path as EnumValueCode but
            // a different getter and setter.
            JsonPropertyInfoValues<byte> info2 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_EnumValueCaption),
                Converter = null,
                Getter = static (obj) => ((Apci_EnumValueCaption)obj).Language,
                Setter = static (obj, value) => ((Apci_EnumValueCaption)obj).Language = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_EnumValueCaption).GetProperty("Language", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info2);

            // The caption string is the last descriptor and the last key written, keeping metadata
            // and handler order aligned.
            JsonPropertyInfoValues<string> info3 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_EnumValueCaption),
                Converter = null,
                Getter = static (obj) => ((Apci_EnumValueCaption)obj).EnumValueCaption,
                Setter = static (obj, value) => ((Apci_EnumValueCaption)obj).EnumValueCaption = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "EnumValueCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_EnumValueCaption).GetProperty("EnumValueCaption", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 3 completes the array. Index order equals declaration order.
            properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);
            return properties;
        }
        /// <summary>
        /// Writes EnumCode, EnumValueCode, Language and EnumValueCaption directly, in that order.
        /// </summary>
        private void Apci_EnumValueCaptionSerializeHandler(Utf8JsonWriter writer, Apci_EnumValueCaption value)
        {
            // A null instance is written as JSON null and nothing else.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            writer.WriteNumber(PropName_EnumCode, value.EnumCode);
            // The byte is widened to int for WriteNumber. For example, 255 is written as 255, not
            // as a character.
            writer.WriteNumber(PropName_EnumValueCode, (int)value.EnumValueCode);
            writer.WriteNumber(PropName_Language, (int)value.Language);
            // A null caption writes "EnumValueCaption":null, so the key is present in every
            // written object.
            if (value.EnumValueCaption != null)
            {
                writer.WriteString(PropName_EnumValueCaption, value.EnumValueCaption);
            }
            else
            {
                writer.WriteNull(PropName_EnumValueCaption);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Caches the Apci_FmiCaption info in _Apci_FmiCaption on first access. The result of
        /// Options.GetTypeInfo is cast to the generic type.
        /// </summary>
        public JsonTypeInfo<Apci_FmiCaption> Apci_FmiCaption => _Apci_FmiCaption ??= (JsonTypeInfo<Apci_FmiCaption>)Options.GetTypeInfo(typeof(Apci_FmiCaption));
    }
}
