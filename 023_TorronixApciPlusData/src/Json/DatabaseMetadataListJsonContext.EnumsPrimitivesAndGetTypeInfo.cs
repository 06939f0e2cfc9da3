/*
 * Sets up System.Text.Json metadata for a serializer context that covers `UpdateInfo`, three enums
 * and several primitive types. `UpdateInfoPropInit` describes each `UpdateInfo` member with typed
 * getter and setter delegates, while `UpdateInfoSerializeHandler` writes the same members straight
 * to a `Utf8JsonWriter`. Each public type-info property resolves its metadata once through
 * `Options.GetTypeInfo` and caches it in a backing field. The `Create_` methods build that
 * metadata for a given options instance: a matching converter in `options.Converters` wins,
 * otherwise a built-in converter is used. The `GetTypeInfo` override asks `Options` for the type
 * and returns null when none resolves.
 */
#pragma warning disable CS0162 // Unreachable code
#pragma warning disable CS0219 // Variable is assigned but its value is never used
#pragma warning disable IL2026 // Suppress warnings about functionality that uses reflection and is not compatible with trimming
#pragma warning disable IL3050 // Suppress warnings about code specialized for native code (NativeAOT) and currently not compatible with System.Text.Json reflection-based serialization

namespace Torronix.ApciPlus.Data.Json
{
    using System;
    using System.Text.Encodings.Web;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Converters;
    using System.Text.Json.Serialization.Metadata;

    internal partial class DatabaseMetadataListJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Returns one `JsonPropertyInfo` per `UpdateInfo` member, in a fixed order. Each getter
        /// and setter casts `obj` to `UpdateInfo`, so passing another type throws
        /// `InvalidCastException`. A null `Converter` means the converter for the property's type
        /// comes from the options. A null `JsonPropertyName` lets any naming policy in the options
        /// rename `PropertyName`.
        /// </summary>
        private static JsonPropertyInfo[] UpdateInfoPropInit(JsonSerializerOptions options)
        {
            // The array length must equal the number of blocks below. Adding a member to
            // `UpdateInfo` without growing the array and adding a block either overruns the index
            // or leaves the member out of the metadata.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[7];
            
            // `LocalUpdateTime` is a `DateTime`, so the options' `DateTime` converter reads and
            // writes it as an ISO 8601 string. The `AttributeProviderFactory` looks up the
            // property by reflection only when attributes are needed, matching its name, its
            // return type and an empty index-parameter list.
            var info35 = new JsonPropertyInfoValues<global::System.DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::UpdateInfo),
                Converter = null,
                Getter = static (obj) => ((global::UpdateInfo)obj).LocalUpdateTime,
                Setter = static (obj, value) => ((global::UpdateInfo)obj).LocalUpdateTime = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "LocalUpdateTime",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::UpdateInfo).GetProperty("LocalUpdateTime", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.DateTime), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds the described values to `options`, which fills in the converter and applies
            // any naming policy the options carry.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.DateTime>(options, info35);
            
            // `Revision` is a `ulong` with default number handling, so it is written as a bare
            // JSON number unless the options change number handling.
            var info36 = new JsonPropertyInfoValues<ulong>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::UpdateInfo),
                Converter = null,
                Getter = static (obj) => ((global::UpdateInfo)obj).Revision,
                Setter = static (obj, value) => ((global::UpdateInfo)obj).Revision = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Revision",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::UpdateInfo).GetProperty("Revision", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(ulong), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Index 1 keeps `Revision` in second place, matching the order used by the direct
            // writer below.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<ulong>(options, info36);
            
            // `UpdateDate` is another `DateTime` member, described the same way as
            // `LocalUpdateTime`.
            var info37 = new JsonPropertyInfoValues<global::System.DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::UpdateInfo),
                Converter = null,
                Getter = static (obj) => ((global::UpdateInfo)obj).UpdateDate,
                Setter = static (obj, value) => ((global::UpdateInfo)obj).UpdateDate = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "UpdateDate",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::UpdateInfo).GetProperty("UpdateDate", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.DateTime), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Index 2 places `UpdateDate` third.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.DateTime>(options, info37);
            
            // `RevisionDate` is a third `DateTime` member with the same settings.
            var info38 = new JsonPropertyInfoValues<global::System.DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::UpdateInfo),
                Converter = null,
                Getter = static (obj) => ((global::UpdateInfo)obj).RevisionDate,
                Setter = static (obj, value) => ((global::UpdateInfo)obj).RevisionDate = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "RevisionDate",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::UpdateInfo).GetProperty("RevisionDate", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.DateTime), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Index 3 places `RevisionDate` fourth.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.DateTime>(options, info38);
            
            // `FromRevision` is a second `ulong` member, handled like `Revision`.
            var info39 = new JsonPropertyInfoValues<ulong>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::UpdateInfo),
                Converter = null,
                Getter = static (obj) => ((global::UpdateInfo)obj).FromRevision,
                Setter = static (obj, value) => ((global::UpdateInfo)obj).FromRevision = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "FromRevision",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::UpdateInfo).GetProperty("FromRevision", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(ulong), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Index 4 places `FromRevision` fifth.
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<ulong>(options, info39);
            
            // `Configuration` is a string. With the default ignore condition it is kept even when
            // null and appears as a JSON null.
            var info40 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::UpdateInfo),
                Converter = null,
                Getter = static (obj) => ((global::UpdateInfo)obj).Configuration,
                Setter = static (obj, value) => ((global::UpdateInfo)obj).Configuration = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Configuration",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::UpdateInfo).GetProperty("Configuration", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Index 5 places `Configuration` sixth.
            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info40);
            
            // `IsPreReleaseVerification` maps a `bool` to a JSON `true` or `false`.
            var info41 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::UpdateInfo),
                Converter = null,
                Getter = static (obj) => ((global::UpdateInfo)obj).IsPreReleaseVerification,
                Setter = static (obj, value) => ((global::UpdateInfo)obj).IsPreReleaseVerification = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "IsPreReleaseVerification",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::UpdateInfo).GetProperty("IsPreReleaseVerification", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Index 6 fills the last slot, so every element of the array is set before it is
            // returned.
            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info41);
            // The caller receives the array in the same order as the writes in
            // `UpdateInfoSerializeHandler`.
            return properties;
        }

        /// <summary>
        /// Writes an `UpdateInfo` directly with `Utf8JsonWriter` calls and fixed `PropName_` names,
        /// without going through per-property converters. A custom converter or naming policy in
        /// the options has no effect here, so any change to how these members serialize must be
        /// repeated in this method.
        /// </summary>
        private void UpdateInfoSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::UpdateInfo? value)
        {
            // A null instance becomes the JSON literal `null`, and no object is opened.
            if (value is null)
            {
                // Writes the null token in place of the whole object.
                writer.WriteNullValue();
                // Returns early so that `WriteStartObject` is never called for a null value.
                return;
            }

            // The writes below produce one JSON object with seven members, in the same order as
            // the metadata array.
            writer.WriteStartObject();
            // The `DateTime` overload of `WriteString` formats the value in ISO 8601 extended
            // form.
            writer.WriteString(PropName_LocalUpdateTime, value.LocalUpdateTime);
            // The `ulong` is written as an unquoted number, for example `42` rather than `"42"`.
            writer.WriteNumber(PropName_Revision, value.Revision);
            writer.WriteString(PropName_UpdateDate, value.UpdateDate);
            writer.WriteString(PropName_RevisionDate, value.RevisionDate);
            // `FromRevision` is written the same way as `Revision`.
            writer.WriteNumber(PropName_FromRevision, value.FromRevision);
            // A null `Configuration` is written as JSON `null` rather than as an empty string.
            writer.WriteString(PropName_Configuration, value.Configuration);
            // Writes a JSON `true` or `false` literal.
            writer.WriteBoolean(PropName_IsPreReleaseVerification, value.IsPreReleaseVerification);
            // Closes the object opened by `WriteStartObject`. Skipping this call would leave the
            // writer inside an unfinished object.
            writer.WriteEndObject();
        }

        /// <summary>
        /// On first read, `??=` asks `Options.GetTypeInfo` for `ModuleType` and casts the result to
        /// the generic form. Later reads return the cached `_ModuleType` without another lookup.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType> ModuleType => _ModuleType ??= (JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType));
        /// <summary>
        /// A converter for `ModuleType` found in `options.Converters` takes precedence. Otherwise
        /// the built-in enum converter is used, which writes the numeric value: a member whose
        /// value is 2 becomes `2`.
        /// </summary>
        private JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType> Create_ModuleType(JsonSerializerOptions options)
        {
            // A registered string-enum converter, for example, would be picked up here and change
            // the JSON from numbers to names.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType>(options));
            }
            // Marks this context as the source of the metadata so the serializer can tie it back
            // to this resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Cached accessor for `PolicyFlags`, following the same lazy pattern as `ModuleType`.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags> PolicyFlags => _PolicyFlags ??= (JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags));
        /// <summary>
        /// Same converter selection as `Create_ModuleType`. Without a custom converter, a combined
        /// value is written as its single underlying number.
        /// </summary>
        private JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags> Create_PolicyFlags(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags>(options));
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Cached accessor for `PresentationFlags`, following the same lazy pattern.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags> PresentationFlags => _PresentationFlags ??= (JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags));
        /// <summary>
        /// Builds `PresentationFlags` metadata with the custom-converter-first rule used for the
        /// other enums.
        /// </summary>
        private JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags> Create_PresentationFlags(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags>(options));
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Cached accessor for `int`, resolved through `Options` on first read.
        /// </summary>
        public JsonTypeInfo<int> Int32 => _Int32 ??= (JsonTypeInfo<int>)Options.GetTypeInfo(typeof(int));
        /// <summary>
        /// Uses a matching converter from `options.Converters` if one exists, otherwise the
        /// built-in `Int32Converter`.
        /// </summary>
        private JsonTypeInfo<int> Create_Int32(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<int>(options, out JsonTypeInfo<int> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<int>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.Int32Converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Cached accessor for `string`, resolved through `Options` on first read.
        /// </summary>
        public JsonTypeInfo<string> String => _String ??= (JsonTypeInfo<string>)Options.GetTypeInfo(typeof(string));
        private JsonTypeInfo<string> Create_String(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<string>(options, out JsonTypeInfo<string> jsonTypeInfo))
            {
                // Falls back to the built-in `StringConverter`, which maps null to JSON `null`.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<string>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.StringConverter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Cached accessor for `uint`, resolved through `Options` on first read.
        /// </summary>
        public JsonTypeInfo<uint> UInt32 => _UInt32 ??= (JsonTypeInfo<uint>)Options.GetTypeInfo(typeof(uint));
        private JsonTypeInfo<uint> Create_UInt32(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<uint>(options, out JsonTypeInfo<uint> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<uint>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.UInt32Converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Cached accessor for `ulong`, the type behind `Revision` and `FromRevision`.
        /// </summary>
        public JsonTypeInfo<ulong> UInt64 => _UInt64 ??= (JsonTypeInfo<ulong>)Options.GetTypeInfo(typeof(ulong));
        private JsonTypeInfo<ulong> Create_UInt64(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<ulong>(options, out JsonTypeInfo<ulong> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<ulong>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.UInt64Converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Cached accessor for `ushort`, resolved through `Options` on first read.
        /// </summary>
        public JsonTypeInfo<ushort> UInt16 => _UInt16 ??= (JsonTypeInfo<ushort>)Options.GetTypeInfo(typeof(ushort));
        private JsonTypeInfo<ushort> Create_UInt16(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<ushort>(options, out JsonTypeInfo<ushort> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<ushort>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.UInt16Converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// The auto-property initializer evaluates `s_defaultOptions` when each instance is
        /// constructed and keeps that reference for the instance's lifetime.
        /// </summary>
        protected override JsonSerializerOptions GeneratedSerializerOptions { get; } = s_defaultOptions;

        /// <summary>
        /// Passes null to the base class instead of an options instance, so the base class supplies
        /// `Options` itself.
        /// </summary>
        public DatabaseMetadataListJsonContext() : base(null)
        {
        }

        /// <summary>
        /// The given options become this context's `Options`, and all the cached type-info
        /// properties resolve through them.
        /// </summary>
        public DatabaseMetadataListJsonContext(JsonSerializerOptions options) : base(options)
        {
        }

        /// <summary>
        /// Returns true with value metadata wrapping the user's converter when one applies to
        /// `TJsonMetadataType`. Otherwise it returns false with a null `jsonTypeInfo`, and the
        /// caller then picks a built-in converter.
        /// </summary>
        private static bool TryGetTypeInfoForRuntimeCustomConverter<TJsonMetadataType>(JsonSerializerOptions options, out JsonTypeInfo<TJsonMetadataType> jsonTypeInfo)
        {
            // Looks up the converter only by the exact type, taking the first match in the
            // options' converter list.
            JsonConverter? converter = GetRuntimeConverterForType(typeof(TJsonMetadataType), options);
            if (converter != null)
            {
                // Wraps the user converter as value metadata, so the type is handled as a single
                // value with no per-property metadata.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<TJsonMetadataType>(options, converter);
                return true;
            }

            // The out parameter must be assigned even on failure. Callers check the bool before
            // using it.
            jsonTypeInfo = null;
            return false;
        }

        /// <summary>
        /// Walks `options.Converters` in list order, and the first converter whose `CanConvert`
        /// returns true wins. For example, if converters `[A, B]` both accept `int`, `A` is used.
        /// Null entries are skipped, because `converter?.CanConvert` yields null, and null is not
        /// equal to true.
        /// </summary>
        private static JsonConverter? GetRuntimeConverterForType(Type type, JsonSerializerOptions options)
        {
            for (int i = 0; i < options.Converters.Count; i++)
            {
                JsonConverter? converter = options.Converters[i];
                if (converter?.CanConvert(type) == true)
                {
                    // `CanConvert` was already checked in the loop, so validation is turned off to
                    // avoid calling it twice.
                    return ExpandConverter(type, converter, options, validateCanConvert: false);
                }
            }

            // Null tells the caller that no registered converter handles the type.
            return null;
        }

        /// <summary>
        /// Turns a converter that may be a factory into a concrete converter for `type`. With
        /// `validateCanConvert` left true, it first rejects a converter that does not accept the
        /// type.
        /// </summary>
        private static JsonConverter ExpandConverter(Type type, JsonConverter converter, JsonSerializerOptions options, bool validateCanConvert = true)
        {
            if (validateCanConvert && !converter.CanConvert(type))
            {
                // Thrown only when validation is on and the converter rejects the type. The
                // message names both the converter and the target type.
                throw new InvalidOperationException(string.Format("The converter '{0}' is not compatible with the type '{1}'.", converter.GetType(), type));
            }

            if (converter is JsonConverterFactory factory)
            {
                // A factory produces a converter for this exact type. The result replaces the
                // factory before it is returned.
                converter = factory.CreateConverter(type, options);
                // A factory that returns null or another factory is rejected, because callers need
                // a converter that can read and write values directly.
                if (converter is null || converter is JsonConverterFactory)
                {
                    throw new InvalidOperationException(string.Format("The converter '{0}' cannot return null or a JsonConverterFactory instance.", factory.GetType()));
                }
            }
            
            // Either the converter as given, when it is not a factory, or the concrete one the
            // factory produced.
            return converter;
        }
        /// <summary>
        /// Exposes the lookup through `Options`. Unlike the typed properties, it returns null for a
        /// type that cannot be resolved instead of throwing.
        /// </summary>
        public override JsonTypeInfo? GetTypeInfo(Type type)
        {
            // The bool result of `TryGetTypeInfo` is discarded. On failure `typeInfo` is null, and
            // that null is what the method returns.
            Options.TryGetTypeInfo(type, out JsonTypeInfo? typeInfo);
            return typeInfo;
        }

    }
}
