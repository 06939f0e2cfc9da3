/*
 * Supplies System.Text.Json contract metadata for three record types: a root cause, a symptom and
 * a text entry. With it, instances are written and read through fixed descriptors rather than
 * discovered at run time. For each type, a cached public JsonTypeInfo property asks
 * Options.GetTypeInfo for the metadata. A Create_ method then picks between a runtime custom
 * converter and object metadata, a PropInit method lists each property's getter and setter, and a
 * SerializeHandler writes the object straight to a Utf8JsonWriter. Property descriptors are built
 * lazily, from the options captured when the object metadata is made, and the handlers write names
 * held in shared PropName_ fields.
 */
namespace Torronix.ApciPlus.Data.Json
{
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;

internal partial class DatabaseMswJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
{
    /// <summary>
    /// Builds the seven property descriptors for DTCImplementationInfoRootCause. The array index
    /// fixes the order the metadata path visits properties, which is the same order the serialize
    /// handler below writes them. Only a PropertyMetadataInitializer delegate would call this,
    /// receiving the options that delegate captured.
    /// </summary>
    private static JsonPropertyInfo[] DTCImplementationInfoRootCausePropInit(JsonSerializerOptions options)
    {
        // The length must equal the number of infoN entries assigned below: too large leaves a
        // null slot, too small throws IndexOutOfRangeException on the last assignment.
        var properties = new JsonPropertyInfo[7];
        // Getter and Setter are static lambdas that cast the boxed object, so passing any other
        // type throws InvalidCastException. Converter null and default IgnoreCondition and
        // NumberHandling leave the choice of converter and policies to the options.
        // AttributeProviderFactory defers the reflection lookup (public or non-public instance
        // property, int type, no index parameters) until attributes are actually asked for.
        var info0 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).MainSoftwarePartNumberFk,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).MainSoftwarePartNumberFk = value,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "MainSoftwarePartNumberFk",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause).GetProperty("MainSoftwarePartNumberFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
        };

        // CreatePropertyInfo binds the descriptor to these options; the int converter is resolved
        // from them here.
        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
        // A string is a reference type, so the getter may return null. With IgnoreCondition left
        // at default, the options' DefaultIgnoreCondition decides whether a null is skipped or
        // written.
        var info1 = new JsonPropertyInfoValues<global::System.String>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).DiagnosticObjectIdFk,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).DiagnosticObjectIdFk = value,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "DiagnosticObjectIdFk",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause).GetProperty("DiagnosticObjectIdFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null),
        };

        // Slot 1 holds the string-typed descriptor, so the same options may apply a different
        // converter here than for the int slots.
        properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
        // Byte property: written and read as a JSON number 0 to 255, and reading a number outside
        // that range fails in the byte converter.
        var info2 = new JsonPropertyInfoValues<byte>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).FailureTypeByte,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).FailureTypeByte = value,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "FailureTypeByte",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause).GetProperty("FailureTypeByte", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
        };

        // Slot 2, after the two key-like properties and before the four int identifiers.
        properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
        // JsonPropertyName is null in every descriptor here, so the metadata path names the
        // property from PropertyName after applying any PropertyNamingPolicy set on the options.
        var info3 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).ComponentId,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).ComponentId = value,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "ComponentId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause).GetProperty("ComponentId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
        };

        // Slot 3; a renamed property would need PropertyName, the getter, the setter and the
        // reflection lookup changed together.
        properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);
        // Same int pattern as ComponentId; only the property accessed differs.
        var info4 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).MissionId,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).MissionId = value,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "MissionId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause).GetProperty("MissionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
        };

        // Slot 4.
        properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);
        // Int descriptor for LocationId, again with options-driven converter and policies.
        var info5 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).LocationId,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).LocationId = value,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "LocationId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause).GetProperty("LocationId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
        };

        // Slot 5.
        properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);
        // Last descriptor; CauseId closes the sequence, mirroring the final write in the serialize
        // handler.
        var info6 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).CauseId,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause)obj).CauseId = value,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "CauseId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause).GetProperty("CauseId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
        };

        // Index 6 fills the last of the seven slots, so no entry is left null.
        properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);

        // The returned array becomes the property list of the type's metadata, in slot order.
        return properties;
    }

    /// <summary>
    /// Writes a root cause straight to the writer in a fixed order, without consulting per-property
    /// descriptors. For example, values 10, "X1", 3, 4, 5, 6, 7 come out as
    /// {"MainSoftwarePartNumberFk":10,"DiagnosticObjectIdFk":"X1","FailureTypeByte":3,"ComponentId":4,"MissionId":5,"LocationId":6,"CauseId":7},
    /// assuming the PropName_ fields hold these names.
    /// </summary>
    private void DTCImplementationInfoRootCauseSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoRootCause? value)
    {
        // A null reference becomes the JSON literal null rather than an empty object.
        if (value == null)
        {
            writer.WriteNullValue();
            // Returning here matters: continuing would dereference the null value below.
            return;
        }

        // Start and end must pair; if a write throws in between, the writer is left inside an
        // unfinished object.
        writer.WriteStartObject();

        // The PropName_ fields are shared with the symptom handler, since both types write the
        // same first three names.
        writer.WriteNumber(PropName_MainSoftwarePartNumberFk, value.MainSoftwarePartNumberFk);
        // Utf8JsonWriter writes a JSON null when the string value is null, so the key is always
        // present.
        writer.WriteString(PropName_DiagnosticObjectIdFk, value.DiagnosticObjectIdFk);
        // The byte widens to a number, so a FailureTypeByte of 3 appears as "FailureTypeByte":3,
        // not as a string or character.
        writer.WriteNumber(PropName_FailureTypeByte, value.FailureTypeByte);
        writer.WriteNumber(PropName_ComponentId, value.ComponentId);
        writer.WriteNumber(PropName_MissionId, value.MissionId);
        writer.WriteNumber(PropName_LocationId, value.LocationId);
        // Last of seven pairs; adding a property means adding a descriptor and a write here, in
        // the same position.
        writer.WriteNumber(PropName_CauseId, value.CauseId);

        writer.WriteEndObject();
    }

    /// <summary>
    /// Defines the source generated JSON serialization contract metadata for a given type.
    /// </summary>
    public JsonTypeInfo<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom> DTCImplementationInfoSymptom => _DTCImplementationInfoSymptom ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom));

    /// <summary>
    /// Builds the metadata for DTCImplementationInfoSymptom when the options first ask for it; the
    /// public property above caches the result.
    /// </summary>
    private JsonTypeInfo<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom> Create_DTCImplementationInfoSymptom(JsonSerializerOptions options)
    {
        // If the options register a converter for this type at runtime, the helper supplies type
        // info for that converter, and the object metadata below is never built.
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom> jsonTypeInfo))
        {
            // PropertyMetadataInitializer ignores its argument and calls PropInit with the
            // captured options, so the four descriptors are made only when first needed.
            var objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom>
            {
                // Deserialization first creates the instance with the parameterless constructor,
                // then sets each property through the setters from PropInit.
                ObjectCreator = static () => new global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => DTCImplementationInfoSymptomPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                SerializeHandler = DTCImplementationInfoSymptomSerializeHandler
            };

            // CreateObjectInfo joins the creator, the lazy property list and the fast-path handler
            // into one JsonTypeInfo for these options.
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom>(options, objectInfo);
            // Default number handling defers to the options rather than forcing quoted or named
            // numbers for this type.
            jsonTypeInfo.NumberHandling = default;
        }

        // Set in both branches, so even converter-backed info records this context as the resolver
        // that produced it.
        jsonTypeInfo.OriginatingResolver = this;
        // The result flows back through Options.GetTypeInfo to the caching property.
        return jsonTypeInfo;
    }

    /// <summary>
    /// Four descriptors for the symptom type; the first three match the root cause's names and
    /// types, and SymptomId replaces its four trailing int identifiers.
    /// </summary>
    private static JsonPropertyInfo[] DTCImplementationInfoSymptomPropInit(JsonSerializerOptions options)
    {
        // The length of four must match the assignments up to properties[3].
        var properties = new JsonPropertyInfo[4];
        // Same cast-based static accessors as the root cause, but casting to the symptom type.
        var info0 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom)obj).MainSoftwarePartNumberFk,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom)obj).MainSoftwarePartNumberFk = value,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "MainSoftwarePartNumberFk",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom).GetProperty("MainSoftwarePartNumberFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
        };

        // Slot 0; the int converter comes from the options.
        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
        // Nullable string, as in the root cause; the options decide how a null is handled.
        var info1 = new JsonPropertyInfoValues<global::System.String>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom)obj).DiagnosticObjectIdFk,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom)obj).DiagnosticObjectIdFk = value,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "DiagnosticObjectIdFk",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom).GetProperty("DiagnosticObjectIdFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null),
        };

        // Slot 1.
        properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
        // Byte descriptor; out-of-range numbers fail when read.
        var info2 = new JsonPropertyInfoValues<byte>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom)obj).FailureTypeByte,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom)obj).FailureTypeByte = value,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "FailureTypeByte",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom).GetProperty("FailureTypeByte", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
        };

        // Slot 2.
        properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
        // SymptomId is the only property that sets this type apart from the root cause's shared
        // prefix.
        var info3 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom),
            Converter = null,
            Getter = static obj => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom)obj).SymptomId,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom)obj).SymptomId = value,
            IgnoreCondition = default,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default,
            PropertyName = "SymptomId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom).GetProperty("SymptomId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
        };

        // Index 3 is the last slot, so every entry of the array is filled.
        properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

        // Slot order here matches the write order in the handler below.
        return properties;
    }

    /// <summary>
    /// Fast path for a symptom. For example, values 10, "X1", 3, 42 produce
    /// {"MainSoftwarePartNumberFk":10,"DiagnosticObjectIdFk":"X1","FailureTypeByte":3,"SymptomId":42},
    /// given those names in the PropName_ fields.
    /// </summary>
    private void DTCImplementationInfoSymptomSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoSymptom? value)
    {
        // A null symptom is written as JSON null and nothing else.
        if (value == null)
        {
            // Writes the null and stops, so no property of the null reference is read.
            writer.WriteNullValue();
            return;
        }

        // The object opened here is closed by the matching end call after the four values.
        writer.WriteStartObject();

        // The first three writes repeat the root cause handler's, keeping the shared fields' JSON
        // the same for both types.
        writer.WriteNumber(PropName_MainSoftwarePartNumberFk, value.MainSoftwarePartNumberFk);
        writer.WriteString(PropName_DiagnosticObjectIdFk, value.DiagnosticObjectIdFk);
        writer.WriteNumber(PropName_FailureTypeByte, value.FailureTypeByte);
        // SymptomId is the one value unique to this type.
        writer.WriteNumber(PropName_SymptomId, value.SymptomId);

        // Closes the object; leaving it out leaves the writer in an unfinished object.
        writer.WriteEndObject();
    }

    /// <summary>
    /// Defines the source generated JSON serialization contract metadata for a given type.
    /// </summary>
    public JsonTypeInfo<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoText> DTCImplementationInfoText => _DTCImplementationInfoText ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoText>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoText));

    /// <summary>
    /// Same construction as the symptom metadata, applied to DTCImplementationInfoText.
    /// </summary>
    private JsonTypeInfo<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoText> Create_DTCImplementationInfoText(JsonSerializerOptions options)
    {
        // As above, a converter registered on the options at runtime takes precedence, and the
        // object metadata is then skipped.
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoText>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoText> jsonTypeInfo))
        {
            // The property list comes from DTCImplementationInfoTextPropInit, called lazily with
            // the captured options.
            var objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoText>
            {
                // Deserialization depends on a parameterless constructor, because no parameterized
                // creator is given.
                ObjectCreator = static () => new global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoText(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => DTCImplementationInfoTextPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoText).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                SerializeHandler = DTCImplementationInfoTextSerializeHandler
            };

            // Joins the creator, the lazy descriptors and the fast-path handler for these options.
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.Json.DTCImplementationInfoText>(options, objectInfo);
            // Number handling falls back to the options' setting.
            jsonTypeInfo.NumberHandling = default;
        }

        // Marks this context as the source of the info in both branches, as for the other types.
        jsonTypeInfo.OriginatingResolver = this;
        // Returned to Options.GetTypeInfo, whose result the DTCImplementationInfoText property
        // caches.
        return jsonTypeInfo;
    }
}
#nullable disable
}
