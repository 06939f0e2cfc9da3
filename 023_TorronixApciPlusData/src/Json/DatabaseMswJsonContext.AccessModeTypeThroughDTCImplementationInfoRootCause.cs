/*
 * Tells System.Text.Json how to create, fill and write the database wrapper, two access enums,
 * trouble-code flag and root-cause entries, and pairs of byte arrays. Each public JsonTypeInfo
 * property resolves its type once through Options.GetTypeInfo and keeps the result in a backing
 * field. The matching Create_ method builds that metadata, but a converter registered on the
 * options at runtime wins over the built-in description. Object metadata combines a parameterless
 * creator, a property initializer with getters and setters, and a serialize handler that writes
 * the properties directly in a fixed order. DatabaseMsw reaches its MainSoftware entries only
 * through the MainSoftwareDict property.
 */
using System;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;

#nullable disable warnings

namespace Torronix.ApciPlus.Data.Json
{
    /// <summary>
    /// The JsonSerializerContext for the current dictionary types.
    /// </summary>
    internal partial class DatabaseMswJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes a Tuple&lt;byte[], byte[]&gt; as an object whose Item1 and Item2 hold Base64
        /// text, so an item with bytes 1 and 2 is written as "AQI=".
        /// </summary>
        private void TupleByteArrayByteArraySerializeHandler(Utf8JsonWriter writer, global::System.Tuple<byte[], byte[]> value)
        {
            // A null tuple becomes the JSON null literal, and no object is opened, so no
            // end-object call is needed on this path.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            // Each byte[] converts to a ReadOnlySpan<byte>, so a null item inside a non-null tuple
            // becomes an empty span and is written as an empty string, not as null.
            writer.WriteBase64String(PropName_Item1, value.Item1);
            writer.WriteBase64String(PropName_Item2, value.Item2);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Describes the two constructor parameters of Tuple&lt;byte[], byte[]&gt;, so a reader can
        /// build the tuple from its JSON properties. Position sets the argument order, item1 first
        /// and item2 second, and neither parameter has a default. Both accept null.
        /// </summary>
        private static JsonParameterInfoValues[] TupleByteArrayByteArrayCtorParamInit() => new JsonParameterInfoValues[]
        {
            new JsonParameterInfoValues
            {
                // The lowercase parameter name is matched to the Item1 property without regard to
                // case, and that match is how the JSON value reaches this argument.
                Name = "item1",
                ParameterType = typeof(byte[]),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default,
                IsNullable = true,
            },
            new JsonParameterInfoValues
            {
                Name = "item2",
                ParameterType = typeof(byte[]),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = default,
                IsNullable = true,
            },
        };

        /// <summary>
        /// Resolved on first use through Options, so any resolver chained into the options can
        /// supply its own metadata, and the result is then kept in _AccessModeType. The ??= takes
        /// no lock, so concurrent first calls may each resolve before one value is stored.
        /// </summary>
        public JsonTypeInfo<AccessModeType> AccessModeType => _AccessModeType ??= (JsonTypeInfo<AccessModeType>)Options.GetTypeInfo(typeof(AccessModeType));

        private JsonTypeInfo<AccessModeType> Create_AccessModeType(JsonSerializerOptions options)
        {
            // A converter added to the options for this enum at runtime takes precedence. The
            // string-enum description below is built only when no such converter exists.
            if (!TryGetTypeInfoForRuntimeCustomConverter<AccessModeType>(options, out JsonTypeInfo<AccessModeType> jsonTypeInfo))
            {
                // JsonStringEnumConverter writes each member by its name, so a value appears in
                // JSON as its identifier text rather than its underlying number.
                System.Text.Json.Serialization.JsonConverter converter = ExpandConverter(typeof(AccessModeType), new System.Text.Json.Serialization.JsonStringEnumConverter<AccessModeType>(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<AccessModeType>(options, converter);
            }
            // Set in both branches, so the info names this context as its source even when a
            // runtime converter supplied it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Uses the same lazy lookup and caching as AccessModeType.
        /// </summary>
        public JsonTypeInfo<ParameterAccessType> ParameterAccessType => _ParameterAccessType ??= (JsonTypeInfo<ParameterAccessType>)Options.GetTypeInfo(typeof(ParameterAccessType));

        private JsonTypeInfo<ParameterAccessType> Create_ParameterAccessType(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<ParameterAccessType>(options, out JsonTypeInfo<ParameterAccessType> jsonTypeInfo))
            {
                // Same string-by-name handling as AccessModeType, applied to ParameterAccessType
                // values.
                System.Text.Json.Serialization.JsonConverter converter = ExpandConverter(typeof(ParameterAccessType), new System.Text.Json.Serialization.JsonStringEnumConverter<ParameterAccessType>(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<ParameterAccessType>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// The database wrapper is resolved and cached the same way as the enums above.
        /// </summary>
        public JsonTypeInfo<ApciPlus.Data.DatabaseMsw> DatabaseMsw => _DatabaseMsw ??= (JsonTypeInfo<ApciPlus.Data.DatabaseMsw>)Options.GetTypeInfo(typeof(ApciPlus.Data.DatabaseMsw));

        private JsonTypeInfo<ApciPlus.Data.DatabaseMsw> Create_DatabaseMsw(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<ApciPlus.Data.DatabaseMsw>(options, out JsonTypeInfo<ApciPlus.Data.DatabaseMsw> jsonTypeInfo))
            {
                // DatabaseMsw is created through its parameterless constructor and then filled
                // through property setters. Because no constructor parameters are described, every
                // value that is read arrives through a setter listed in DatabaseMswPropInit.
                JsonObjectInfoValues<ApciPlus.Data.DatabaseMsw> objectInfo = new()
                {
                    ObjectCreator = static () => new ApciPlus.Data.DatabaseMsw(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => DatabaseMswPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(ApciPlus.Data.DatabaseMsw).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = DatabaseMswSerializeHandler
                };
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<ApciPlus.Data.DatabaseMsw>(options, objectInfo);

                // A null NumberHandling leaves the treatment of numbers to whatever the options
                // specify.
                jsonTypeInfo.NumberHandling = null;

            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Lists a single property, MainSoftwareDict, so no other member of DatabaseMsw or its
        /// JsonDatabase base is written or read through this metadata.
        /// </summary>
        private static JsonPropertyInfo[] DatabaseMswPropInit(JsonSerializerOptions options)
        {

            JsonPropertyInfo[] properties = new JsonPropertyInfo[1];

            // Because a setter is present, default handling assigns a newly read dictionary in
            // place of the current one rather than adding entries to it.
            var info0 = new JsonPropertyInfoValues<global::System.Collections.Concurrent.ConcurrentDictionary<string, MainSoftware>>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(ApciPlus.Data.DatabaseMsw),
                Converter = null,
                Getter = static (obj) => ((ApciPlus.Data.DatabaseMsw)obj).MainSoftwareDict,
                Setter = static (obj, value) => ((ApciPlus.Data.DatabaseMsw)obj).MainSoftwareDict = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MainSoftwareDict",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(ApciPlus.Data.DatabaseMsw).GetProperty("MainSoftwareDict", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Concurrent.ConcurrentDictionary<string, MainSoftware>), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Concurrent.ConcurrentDictionary<string, MainSoftware>>(options, info0);

            return properties;
        }

        /// <summary>
        /// Writes the wrapper as one object holding a single MainSoftwareDict property. A null
        /// wrapper is written as the JSON null literal instead.
        /// </summary>
        private void DatabaseMswSerializeHandler(Utf8JsonWriter writer, ApciPlus.Data.DatabaseMsw value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WritePropertyName(PropName_MainSoftwareDict);
            // The dictionary body is handed to
            // ConcurrentDictionaryStringMainSoftwareSerializeHandler, so the MainSoftware entries
            // are written by that handler and not here.
            ConcurrentDictionaryStringMainSoftwareSerializeHandler(writer, value.MainSoftwareDict);

            writer.WriteEndObject();
        }
        /// <summary>
        /// Flag entries are resolved and cached like the other types.
        /// </summary>
        public JsonTypeInfo<DTCImplementationInfoFlag> DTCImplementationInfoFlag => _DTCImplementationInfoFlag ??= (JsonTypeInfo<DTCImplementationInfoFlag>)Options.GetTypeInfo(typeof(DTCImplementationInfoFlag));

        private JsonTypeInfo<DTCImplementationInfoFlag> Create_DTCImplementationInfoFlag(JsonSerializerOptions options)
        {
            // As with the enums, a runtime converter for the flag type replaces the object
            // description built below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<DTCImplementationInfoFlag>(options, out JsonTypeInfo<DTCImplementationInfoFlag> jsonTypeInfo))
            {
                JsonObjectInfoValues<DTCImplementationInfoFlag> objectInfo = new()
                {
                    ObjectCreator = static () => new DTCImplementationInfoFlag(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => DTCImplementationInfoFlagPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(DTCImplementationInfoFlag).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = DTCImplementationInfoFlagSerializeHandler
                };
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<DTCImplementationInfoFlag>(options, objectInfo);

                // Numbers in flag entries follow the options, with no per-type override.
                jsonTypeInfo.NumberHandling = null;

            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Builds four properties whose array order matches the write order in
        /// DTCImplementationInfoFlagSerializeHandler. They are MainSoftwarePartNumberFk as an int,
        /// DiagnosticObjectIdFk as a string, FailureTypeByte as a byte and FlagDescription as a
        /// string.
        /// </summary>
        private static JsonPropertyInfo[] DTCImplementationInfoFlagPropInit(JsonSerializerOptions options)
        {

            JsonPropertyInfo[] properties = new JsonPropertyInfo[4];

            // Typed as int, so this key is read and written as a JSON number rather than as text.
            var info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCImplementationInfoFlag),
                Converter = null,
                Getter = static (obj) => ((DTCImplementationInfoFlag)obj).MainSoftwarePartNumberFk,
                Setter = static (obj, value) => ((DTCImplementationInfoFlag)obj).MainSoftwarePartNumberFk = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MainSoftwarePartNumberFk",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCImplementationInfoFlag).GetProperty("MainSoftwarePartNumberFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            var info1 = new JsonPropertyInfoValues<global::System.String>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCImplementationInfoFlag),
                Converter = null,
                Getter = static (obj) => ((DTCImplementationInfoFlag)obj).DiagnosticObjectIdFk,
                Setter = static (obj, value) => ((DTCImplementationInfoFlag)obj).DiagnosticObjectIdFk = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DiagnosticObjectIdFk",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCImplementationInfoFlag).GetProperty("DiagnosticObjectIdFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info1);

            // Typed as byte, so a number read here must fit 0 to 255. A value of 255 is accepted,
            // while 256 cannot be converted and fails the read.
            var info2 = new JsonPropertyInfoValues<global::System.Byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCImplementationInfoFlag),
                Converter = null,
                Getter = static (obj) => ((DTCImplementationInfoFlag)obj).FailureTypeByte,
                Setter = static (obj, value) => ((DTCImplementationInfoFlag)obj).FailureTypeByte = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "FailureTypeByte",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCImplementationInfoFlag).GetProperty("FailureTypeByte", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info2);

            var info3 = new JsonPropertyInfoValues<global::System.String>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCImplementationInfoFlag),
                Converter = null,
                Getter = static (obj) => ((DTCImplementationInfoFlag)obj).FlagDescription,
                Setter = static (obj, value) => ((DTCImplementationInfoFlag)obj).FlagDescription = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "FlagDescription",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCImplementationInfoFlag).GetProperty("FlagDescription", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

            return properties;
        }

        /// <summary>
        /// Writes the four values in declaration order. For example, part number 12, identifier
        /// "A", failure type 3 and a null description are written as 12, "A", 3 and null.
        /// </summary>
        private void DTCImplementationInfoFlagSerializeHandler(Utf8JsonWriter writer, DTCImplementationInfoFlag value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteNumber(PropName_MainSoftwarePartNumberFk, value.MainSoftwarePartNumberFk);
            // WriteString emits JSON null when DiagnosticObjectIdFk is null, so a missing
            // identifier is kept as null rather than as an empty string.
            writer.WriteString(PropName_DiagnosticObjectIdFk, value.DiagnosticObjectIdFk);
            // Written with WriteNumber, so the byte appears as a plain number such as 3, not as
            // Base64 text as the byte arrays in the tuple are.
            writer.WriteNumber(PropName_FailureTypeByte, value.FailureTypeByte);
            // A null FlagDescription is likewise written as JSON null.
            writer.WriteString(PropName_FlagDescription, value.FlagDescription);

            writer.WriteEndObject();
        }
        /// <summary>
        /// Root-cause entries use the same lazy lookup and caching.
        /// </summary>
        public JsonTypeInfo<DTCImplementationInfoRootCause> DTCImplementationInfoRootCause => _DTCImplementationInfoRootCause ??= (JsonTypeInfo<DTCImplementationInfoRootCause>)Options.GetTypeInfo(typeof(DTCImplementationInfoRootCause));

        private JsonTypeInfo<DTCImplementationInfoRootCause> Create_DTCImplementationInfoRootCause(JsonSerializerOptions options)
        {
            // A runtime converter registered for the root-cause type takes precedence over the
            // object description that follows.
            if (!TryGetTypeInfoForRuntimeCustomConverter<DTCImplementationInfoRootCause>(options, out JsonTypeInfo<DTCImplementationInfoRootCause> jsonTypeInfo))
            {
                JsonObjectInfoValues<DTCImplementationInfoRootCause> objectInfo = new()
                {
                    ObjectCreator = static () => new DTCImplementationInfoRootCause(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => DTCImplementationInfoRootCausePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(DTCImplementationInfoRootCause).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = DTCImplementationInfoRootCauseSerializeHandler
                };
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<DTCImplementationInfoRootCause>(options, objectInfo);

                jsonTypeInfo.NumberHandling = null;

            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
