/*
 * Supplies System.Text.Json metadata for FailureComponent, FcToDtc, the HashAlgorithm and
 * KeyTypeAlgorithm enums and MainSoftware, so the serializer can create, fill and write these
 * types through explicit delegates. Public properties fetch a JsonTypeInfo from Options on first
 * read and cache it. Each Create_ method builds that info: it first takes whatever
 * TryGetTypeInfoForRuntimeCustomConverter returns, and otherwise describes the type itself. Object
 * types get a parameterless creator, a property array built on demand by their PropInit method,
 * and a serialize handler that writes the properties in a fixed order. The enums get a value info
 * backed by a string enum converter, and every info built here is stamped with this context as its
 * originating resolver.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Torronix.ApciPlus.Data.Json
{
    internal partial class MainSoftwareJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the type info for FailureComponent from the given options. When the
        /// runtime-converter check supplies an info, that info replaces the object description
        /// built below, and only the resolver stamp is added.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.FailureComponent> Create_FailureComponent(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A true result means the info came from that check, so the creator, property list and
            // serialize handler below are never attached. A false result means this method
            // describes the object itself.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.FailureComponent>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.FailureComponent> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.FailureComponent>(options, new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.FailureComponent>()
                {
                    // Deserialization creates an empty instance through the parameterless
                    // constructor and then assigns each JSON property through the setters from
                    // FailureComponentPropInit. Nothing is passed as a constructor argument, so
                    // ObjectWithParameterizedConstructorCreator and the constructor parameter
                    // initializer stay null.
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.FailureComponent(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => FailureComponentPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FailureComponent).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = FailureComponentSerializeHandler
                });
                // Null number handling leaves number reading and writing to the options rather
                // than setting a per-type rule.
                jsonTypeInfo.NumberHandling = null;
            }
            // Stamped on both branches, so the info reports this context as its source even when
            // it came from the runtime-converter check.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Describes the three serialized members of FailureComponent: DiagnosticObjectId,
        /// CaptionId and DefaultCaption. The array order is the order in which the metadata path
        /// reads and writes them.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] FailureComponentPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array size must equal the number of slots filled below. A fourth property would
            // need a larger array and a new index.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            // DiagnosticObjectId is a string, so the JSON value may be a string or null. No
            // converter is given here, so the string converter from the options is used.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.FailureComponent),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.FailureComponent)obj).DiagnosticObjectId,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.FailureComponent)obj).DiagnosticObjectId = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "DiagnosticObjectId",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FailureComponent).GetProperty("DiagnosticObjectId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
                });
            // CaptionId is an unsigned 32-bit number, so valid JSON values run from 0 to
            // 4294967295. A negative or larger number fails to read.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.FailureComponent),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.FailureComponent)obj).CaptionId,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.FailureComponent)obj).CaptionId = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "CaptionId",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FailureComponent).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(uint), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
                });
            // DefaultCaption is read and written like DiagnosticObjectId: a nullable string under
            // its C# name.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.FailureComponent),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.FailureComponent)obj).DefaultCaption,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.FailureComponent)obj).DefaultCaption = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "DefaultCaption",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FailureComponent).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
                });
            return properties;
        }
        /// <summary>
        /// Writes a FailureComponent as one JSON object. The keys come from the PropName_ fields,
        /// and the order is DiagnosticObjectId, CaptionId, DefaultCaption.
        /// </summary>
        private void FailureComponentSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.FailureComponent? value)
        {
            // A null instance is written as the JSON literal null and not as an empty object, so a
            // null list entry or property stays null after reading it back.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // If DiagnosticObjectId is null, the writer emits a JSON null for this key instead of
            // skipping it.
            writer.WriteString(PropName_DiagnosticObjectId, value.DiagnosticObjectId);
            // Written as a bare number. For example, CaptionId 42 yields the value 42 and not
            // "42".
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The first read resolves the info through Options.GetTypeInfo and stores it in _FcToDtc.
        /// Later reads return that cached instance without resolving again.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.FcToDtc> FcToDtc => _FcToDtc ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.FcToDtc>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.FcToDtc));
        /// <summary>
        /// Builds the FcToDtc info in the same way as Create_FailureComponent: the
        /// runtime-converter result if there is one, and otherwise an object created by its
        /// parameterless constructor with three properties from FcToDtcPropInit.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.FcToDtc> Create_FcToDtc(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.FcToDtc>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.FcToDtc> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.FcToDtc>(options, new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.FcToDtc>()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.FcToDtc(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => FcToDtcPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FcToDtc).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = FcToDtcSerializeHandler
                });
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] FcToDtcPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            // FailureTypeByte is a single byte and is written as a number from 0 to 255, not as
            // base64 text. A JSON value outside that range fails to read.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.FcToDtc),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.FcToDtc)obj).FailureTypeByte,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.FcToDtc)obj).FailureTypeByte = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "FailureTypeByte",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FcToDtc).GetProperty("FailureTypeByte", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
                });
            // SovdSeverity is a nullable int, so JSON null maps to a missing value and a number
            // maps to an int value.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int?>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int?>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.FcToDtc),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.FcToDtc)obj).SovdSeverity,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.FcToDtc)obj).SovdSeverity = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "SovdSeverity",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FcToDtc).GetProperty("SovdSeverity", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(int?), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
                });
            // AuthorizedUsageGroups is one string, not a collection, so any grouping inside it is
            // kept as plain text.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(
                options,
                new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.FcToDtc),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.FcToDtc)obj).AuthorizedUsageGroups,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.FcToDtc)obj).AuthorizedUsageGroups = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "AuthorizedUsageGroups",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FcToDtc).GetProperty("AuthorizedUsageGroups", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
                });
            return properties;
        }
        /// <summary>
        /// Writes an FcToDtc as one JSON object with FailureTypeByte, SovdSeverity and
        /// AuthorizedUsageGroups, in that order. A null instance becomes JSON null.
        /// </summary>
        private void FcToDtcSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.FcToDtc? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // For example, a FailureTypeByte of 200 is written as the number 200.
            writer.WriteNumber(PropName_FailureTypeByte, value.FailureTypeByte);
            // The key is written on its own because the Serialize call below writes only a value.
            // Without this line the writer would reject a bare value inside the object.
            writer.WritePropertyName(PropName_SovdSeverity);
            // The NullableInt32 type info writes JSON null when SovdSeverity has no value, and a
            // number otherwise. For example, 3 becomes 3, so the key is always present.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.SovdSeverity, NullableInt32);
            // A null AuthorizedUsageGroups is written as JSON null under its key.
            writer.WriteString(PropName_AuthorizedUsageGroups, value.AuthorizedUsageGroups);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Returns the cached info for the HashAlgorithm enum, resolved through Options on the
        /// first read, as with FcToDtc.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.ValueRecord.HashAlgorithm> HashAlgorithm => _HashAlgorithm ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.ValueRecord.HashAlgorithm>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Architecture.ValueRecord.HashAlgorithm));
        /// <summary>
        /// Describes HashAlgorithm as a single JSON value rather than an object with properties,
        /// unless the runtime-converter check supplies an info.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.ValueRecord.HashAlgorithm> Create_HashAlgorithm(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Architecture.ValueRecord.HashAlgorithm>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.ValueRecord.HashAlgorithm> jsonTypeInfo))
            {
                // A JsonStringEnumConverter writes members by name. A member named Foo is written
                // as "Foo" rather than its underlying integer. ExpandConverter receives that
                // converter together with the enum type and the options.
                global::System.Text.Json.Serialization.JsonConverter converter = ExpandConverter(typeof(global::Torronix.ApciPlus.Architecture.ValueRecord.HashAlgorithm), new global::System.Text.Json.Serialization.JsonStringEnumConverter<global::Torronix.ApciPlus.Architecture.ValueRecord.HashAlgorithm>(), options, true);
                // A value info has no creator or property list. The converter alone reads and
                // writes the whole JSON value.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Torronix.ApciPlus.Architecture.ValueRecord.HashAlgorithm>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns the cached info for the KeyTypeAlgorithm enum, resolved through Options on the
        /// first read.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.ValueRecord.KeyTypeAlgorithm> KeyTypeAlgorithm => _KeyTypeAlgorithm ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.ValueRecord.KeyTypeAlgorithm>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Architecture.ValueRecord.KeyTypeAlgorithm));
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.ValueRecord.KeyTypeAlgorithm> Create_KeyTypeAlgorithm(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Architecture.ValueRecord.KeyTypeAlgorithm>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.ValueRecord.KeyTypeAlgorithm> jsonTypeInfo))
            {
                // KeyTypeAlgorithm is handled like HashAlgorithm: members are written by name
                // through a JsonStringEnumConverter, which ExpandConverter receives with the type
                // and options.
                global::System.Text.Json.Serialization.JsonConverter converter = ExpandConverter(typeof(global::Torronix.ApciPlus.Architecture.ValueRecord.KeyTypeAlgorithm), new global::System.Text.Json.Serialization.JsonStringEnumConverter<global::Torronix.ApciPlus.Architecture.ValueRecord.KeyTypeAlgorithm>(), options, true);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Torronix.ApciPlus.Architecture.ValueRecord.KeyTypeAlgorithm>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns the cached info for MainSoftware, resolved through Options on the first read and
        /// kept in _MainSoftware.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.MainSoftware> MainSoftware => _MainSoftware ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.MainSoftware>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.MainSoftware));
        /// <summary>
        /// Builds the MainSoftware info in the same way as the other object types.
        /// MainSoftwarePropInit supplies the properties when they are first needed, and
        /// MainSoftwareSerializeHandler is the direct writer.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.MainSoftware> Create_MainSoftware(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.MainSoftware>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.MainSoftware> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.MainSoftware>(options, new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.MainSoftware>()
                {
                    // Deserialization requires MainSoftware to have a parameterless constructor.
                    // Every value from the JSON is assigned through property setters after
                    // construction.
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.MainSoftware(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => MainSoftwarePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MainSoftware).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = MainSoftwareSerializeHandler
                });
                jsonTypeInfo.NumberHandling = null;
            }
            // As with the other types, the resolver stamp is applied whether the info was built
            // here or taken from the runtime-converter check.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
