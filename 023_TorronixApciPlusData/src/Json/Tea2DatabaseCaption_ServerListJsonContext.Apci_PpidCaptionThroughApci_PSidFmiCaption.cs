/*
 * Supplies System.Text.Json source-generated metadata and direct writers for caption types, as one
 * part of a partial serializer context. Public JsonTypeInfo properties ask the context's Options
 * for metadata on first use and cache it in fields. The Create_ methods either reuse a converter
 * registered at runtime or build object metadata from a parameterless constructor, a PropInit
 * property array and a SerializeHandler. The PropInit arrays drive metadata-based reading and
 * writing. Each handler writes the same properties straight to a Utf8JsonWriter in the same order,
 * using PropName_ encoded names shared across the types.
 */
#pragma warning disable CS8618, IDE0079, IDE0060, CA1861, CA1869, RS0016
namespace Torronix.ApciPlus.Data.Json
{
    using System;
    using System.Text.Encodings.Web;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;
    using Torronix.ApciPlus.Data.ApciWrapper;
    using Torronix.ApciPlus.Utilities;
    /// <summary>
    /// Provides a strongly-typed, source-generated <see cref="JsonSerializerContext"/> for the serialization of Apci_PpidCaption, Apci_PpidSubCaption, Apci_PidSubCaption, and Apci_PSidFmiCaption types.
    /// </summary>
    internal partial class Tea2DatabaseCaption_ServerListJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the four string property descriptors of Apci_PidSubCaption. The slot index fixes
        /// the order in which metadata-driven serialization emits them, and it matches the order in
        /// Apci_PidSubCaptionSerializeHandler. Each getter and setter is a static lambda that casts
        /// the boxed object, so any other object type would throw InvalidCastException.
        /// </summary>
        private static JsonPropertyInfo[] Apci_PidSubCaptionPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[4];

            // No converter, ignore condition or number handling is set, so each falls back to what
            // the options supply. With JsonPropertyName null, the JSON name is the CLR name unless
            // the options' naming policy changes it. The attribute factory finds the property by
            // reflection only when attributes are requested, and it returns null if the property
            // is no longer a string.
            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_PidSubCaption),
                Converter = null,
                Getter = static obj => ((Apci_PidSubCaption)obj).PidNumber,
                Setter = static (obj, value) => ((Apci_PidSubCaption)obj).PidNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PidNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_PidSubCaption).GetProperty("PidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Binds the descriptor to the options passed in, so the resulting property metadata
            // follows that options instance's settings.
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_PidSubCaption),
                Converter = null,
                Getter = static obj => ((Apci_PidSubCaption)obj).Language,
                Setter = static (obj, value) => ((Apci_PidSubCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_PidSubCaption).GetProperty("Language", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_PidSubCaption),
                Converter = null,
                Getter = static obj => ((Apci_PidSubCaption)obj).BitNumber,
                Setter = static (obj, value) => ((Apci_PidSubCaption)obj).BitNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "BitNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_PidSubCaption).GetProperty("BitNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            var info3 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_PidSubCaption),
                Converter = null,
                Getter = static obj => ((Apci_PidSubCaption)obj).PidSubCaption,
                Setter = static (obj, value) => ((Apci_PidSubCaption)obj).PidSubCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PidSubCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_PidSubCaption).GetProperty("PidSubCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            return properties;
        }

        /// <summary>
        /// Direct writer for Apci_PidSubCaption that skips the property metadata and writes all
        /// four strings in fixed order. A null instance becomes a JSON null rather than an empty
        /// object.
        /// </summary>
        private void Apci_PidSubCaptionSerializeHandler(Utf8JsonWriter writer, Apci_PidSubCaption? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // Names come from the pre-encoded PropName_ fields, so the options' naming policy does
            // not reach this path. Renaming a member therefore means changing both the name field
            // and the PropInit entry.
            writer.WriteString(PropName_PidNumber, value.PidNumber);
            writer.WriteString(PropName_Language, value.Language);
            writer.WriteString(PropName_BitNumber, value.BitNumber);
            writer.WriteString(PropName_PidSubCaption, value.PidSubCaption);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Returns metadata for Apci_PpidCaption by asking Options on first use and caching the
        /// cast result in _Apci_PpidCaption. Two threads reading it first at the same moment may
        /// each ask Options, and whichever assignment lands last stays cached. The cast throws if
        /// Options hands back metadata for another type.
        /// </summary>
        public JsonTypeInfo<Apci_PpidCaption> Apci_PpidCaption => _Apci_PpidCaption ?? (_Apci_PpidCaption = (JsonTypeInfo<Apci_PpidCaption>)Options.GetTypeInfo(typeof(Apci_PpidCaption)));

        /// <summary>
        /// Produces metadata for Apci_PpidCaption against the given options instance.
        /// </summary>
        private JsonTypeInfo<Apci_PpidCaption> Create_Apci_PpidCaption(JsonSerializerOptions options)
        {
            // If the options carry a converter for this type added at runtime, the metadata
            // wrapping that converter is used as is. In that case the generated creator,
            // properties and handler below are bypassed entirely.
            if (!TryGetTypeInfoForRuntimeCustomConverter<Apci_PpidCaption>(options, out JsonTypeInfo<Apci_PpidCaption> jsonTypeInfo))
            {
                // The type is created through its parameterless constructor and then filled by
                // property setters, since no parameterized creator or constructor parameter
                // metadata is given. The property initializer ignores its argument and closes over
                // options, so the descriptors are built against the same options as this metadata.
                var objectInfo = new JsonObjectInfoValues<Apci_PpidCaption>
                {
                    ObjectCreator = static () => new Apci_PpidCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_PpidCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(Apci_PpidCaption).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_PpidCaptionSerializeHandler
                };

                // CreateObjectInfo combines these pieces; the property descriptors are produced
                // only when the initializer delegate is invoked.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Apci_PpidCaption>(options, objectInfo);
                // A null NumberHandling leaves number handling to the options instead of fixing a
                // per-type rule.
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks this context as the source of the metadata on both paths, including the
            // converter path above.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes the three Apci_PpidCaption properties with a descriptor typed to each CLR
        /// type: short for PpidNumber, byte for Language and string for PpidCaption. Each generic
        /// type argument must match its property's type, because the getters and setters are typed
        /// to it and the attribute factory searches by that return type.
        /// </summary>
        private static JsonPropertyInfo[] Apci_PpidCaptionPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[3];

            var info0 = new JsonPropertyInfoValues<short>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_PpidCaption),
                Converter = null,
                Getter = static obj => ((Apci_PpidCaption)obj).PpidNumber,
                Setter = static (obj, value) => ((Apci_PpidCaption)obj).PpidNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PpidNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_PpidCaption).GetProperty("PpidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(short), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            // Language is a byte here, unlike the string Language of the sub-caption types. The
            // same JSON name therefore carries a number for this type and a string for the others.
            var info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_PpidCaption),
                Converter = null,
                Getter = static obj => ((Apci_PpidCaption)obj).Language,
                Setter = static (obj, value) => ((Apci_PpidCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_PpidCaption).GetProperty("Language", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_PpidCaption),
                Converter = null,
                Getter = static obj => ((Apci_PpidCaption)obj).PpidCaption,
                Setter = static (obj, value) => ((Apci_PpidCaption)obj).PpidCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PpidCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_PpidCaption).GetProperty("PpidCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes Apci_PpidCaption as an object of two numbers and one string, or writes a JSON
        /// null for a null instance. For PpidNumber -3, Language 7 and PpidCaption "Speed", the
        /// members are written with values -3, 7 and "Speed", in that order.
        /// </summary>
        private void Apci_PpidCaptionSerializeHandler(Utf8JsonWriter writer, Apci_PpidCaption? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // The short and the byte are widened to int to reach the Int32 overload of
            // WriteNumber. Widening keeps every value, so a PpidNumber of -32768 is written as
            // -32768 and a Language of 255 as 255.
            writer.WriteNumber(PropName_PpidNumber, (int)value.PpidNumber);
            writer.WriteNumber(PropName_Language, (int)value.Language);
            writer.WriteString(PropName_PpidCaption, value.PpidCaption);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Cached metadata accessor for Apci_PpidSubCaption. It does the same first-use lookup
        /// through Options and the same cast as the Apci_PpidCaption accessor.
        /// </summary>
        public JsonTypeInfo<Apci_PpidSubCaption> Apci_PpidSubCaption => _Apci_PpidSubCaption ?? (_Apci_PpidSubCaption = (JsonTypeInfo<Apci_PpidSubCaption>)Options.GetTypeInfo(typeof(Apci_PpidSubCaption)));

        /// <summary>
        /// Built the same way as Create_Apci_PpidCaption, but wired to the sub-caption constructor,
        /// property initializer and handler. A runtime converter for Apci_PpidSubCaption still
        /// takes precedence.
        /// </summary>
        private JsonTypeInfo<Apci_PpidSubCaption> Create_Apci_PpidSubCaption(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<Apci_PpidSubCaption>(options, out JsonTypeInfo<Apci_PpidSubCaption> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<Apci_PpidSubCaption>
                {
                    ObjectCreator = static () => new Apci_PpidSubCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_PpidSubCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(Apci_PpidSubCaption).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_PpidSubCaptionSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Apci_PpidSubCaption>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// All four Apci_PpidSubCaption properties are strings, including PpidNumber and BitNumber.
        /// These members therefore appear in JSON as strings, unlike the short PpidNumber of
        /// Apci_PpidCaption.
        /// </summary>
        private static JsonPropertyInfo[] Apci_PpidSubCaptionPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[4];

            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_PpidSubCaption),
                Converter = null,
                Getter = static obj => ((Apci_PpidSubCaption)obj).PpidNumber,
                Setter = static (obj, value) => ((Apci_PpidSubCaption)obj).PpidNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PpidNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_PpidSubCaption).GetProperty("PpidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_PpidSubCaption),
                Converter = null,
                Getter = static obj => ((Apci_PpidSubCaption)obj).Language,
                Setter = static (obj, value) => ((Apci_PpidSubCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_PpidSubCaption).GetProperty("Language", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_PpidSubCaption),
                Converter = null,
                Getter = static obj => ((Apci_PpidSubCaption)obj).BitNumber,
                Setter = static (obj, value) => ((Apci_PpidSubCaption)obj).BitNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "BitNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_PpidSubCaption).GetProperty("BitNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            var info3 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Apci_PpidSubCaption),
                Converter = null,
                Getter = static obj => ((Apci_PpidSubCaption)obj).PpidSubCaption,
                Setter = static (obj, value) => ((Apci_PpidSubCaption)obj).PpidSubCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PpidSubCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Apci_PpidSubCaption).GetProperty("PpidSubCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            return properties;
        }

        /// <summary>
        /// Writes the four strings of Apci_PpidSubCaption in the order of its PropInit array, or
        /// writes a JSON null for a null instance. Keeping the member order the same here and in
        /// Apci_PpidSubCaptionPropInit makes both paths give identical output.
        /// </summary>
        private void Apci_PpidSubCaptionSerializeHandler(Utf8JsonWriter writer, Apci_PpidSubCaption? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // PropName_PpidNumber and PropName_Language are the same encoded names used by the
            // Apci_PpidCaption handler, but here they carry strings instead of numbers.
            writer.WriteString(PropName_PpidNumber, value.PpidNumber);
            writer.WriteString(PropName_Language, value.Language);
            writer.WriteString(PropName_BitNumber, value.BitNumber);
            writer.WriteString(PropName_PpidSubCaption, value.PpidSubCaption);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Cached metadata accessor for Apci_PSidFmiCaption, using the same lazy pattern. The first
        /// read asks Options to resolve this type, and later reads return the stored field.
        /// </summary>
        public JsonTypeInfo<Apci_PSidFmiCaption> Apci_PSidFmiCaption => _Apci_PSidFmiCaption ?? (_Apci_PSidFmiCaption = (JsonTypeInfo<Apci_PSidFmiCaption>)Options.GetTypeInfo(typeof(Apci_PSidFmiCaption)));
    }
}
#pragma warning restore CS8618, IDE0079, IDE0060, CA1861, CA1869, RS0016
