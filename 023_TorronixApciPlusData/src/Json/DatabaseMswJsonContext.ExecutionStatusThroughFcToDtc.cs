/*
 * Describes four data classes to System.Text.Json: DTCImplementationInfoText, ExecutionStatus,
 * FailureComponent and FcToDtc. For ExecutionStatus and FailureComponent the flow runs in three
 * steps. The public accessor resolves and caches type info through Options. The Create_ method
 * builds object metadata whose property list comes lazily from the matching PropInit method. The
 * SerializeHandler writes the object directly with the PropName_ fields. DTCImplementationInfoText
 * contributes only its property list and direct writer here. FcToDtc gets an accessor and a
 * Create_ method that refer to FcToDtcPropInit and FcToDtcSerializeHandler.
 */
namespace Torronix.ApciPlus.Data.Json;

using Torronix.ApciPlus.Data.Json.CheckValue;
using Torronix.ApciPlus.Data.Json.Lua;
using Torronix.ApciPlus.Data.Json.ReadWriteDid;
using Torronix.ApciPlus.Data.Json.TesterPresent;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Data;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;

internal partial class DatabaseMswJsonContext : JsonSerializerContext
{
    /// <summary>
    /// Builds the six property descriptors used to read and write DTCImplementationInfoText when
    /// the serializer goes through metadata rather than the direct writer below. Array order is the
    /// order properties are handled, and it matches the write order in
    /// DTCImplementationInfoTextSerializeHandler: MainSoftwarePartNumberFk, DiagnosticObjectIdFk,
    /// FailureTypeByte, FieldIdentifierDescription, CaptionId, DefaultCaption.
    /// </summary>
    private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] DTCImplementationInfoTextPropInit(global::System.Text.Json.JsonSerializerOptions options)
    {
        // The length must equal the number of descriptors filled in below. Adding a property to
        // the class means growing this array and adding an info block, or the new member is
        // neither read nor written.
        var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[6];

        // The generic argument must be the property's exact type, int here, because
        // CreatePropertyInfo<int> builds a typed accessor over it. The Getter and Setter lambdas
        // cast obj to DTCImplementationInfoText, so they only work on instances of that class.
        var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
        {
            // Converter is null, so the converter for int comes from the options. A null
            // NumberHandling inherits the options' number handling. With a null JsonPropertyName,
            // the JSON name is PropertyName after any naming policy.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.DTCImplementationInfoText),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.DTCImplementationInfoText)obj).MainSoftwarePartNumberFk,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.DTCImplementationInfoText)obj).MainSoftwarePartNumberFk = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "MainSoftwarePartNumberFk",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.DTCImplementationInfoText).GetProperty("MainSoftwarePartNumberFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null)
        };
        // CreatePropertyInfo binds the descriptor to these options, so the same descriptor set is
        // not shared across different JsonSerializerOptions instances.
        properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

        // DiagnosticObjectIdFk is a string, so a JSON null can be read into it and a null value is
        // written back as null.
        var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
        {
            // AttributeProviderFactory below looks the property up by name and by exact return
            // type string with the parameterless Type array. If the property is renamed or its
            // type changes, GetProperty finds nothing and attribute lookups see no attributes.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.DTCImplementationInfoText),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.DTCImplementationInfoText)obj).DiagnosticObjectIdFk,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.DTCImplementationInfoText)obj).DiagnosticObjectIdFk = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "DiagnosticObjectIdFk",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.DTCImplementationInfoText).GetProperty("DiagnosticObjectIdFk", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null)
        };
        // Slot 1 holds the string key; the slot index only sets position and has no link to the
        // key's meaning.
        properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info1);

        // FailureTypeByte is a byte, so reading a JSON number outside 0 to 255 fails the byte
        // conversion instead of wrapping. For example, 256 is rejected rather than stored as 0.
        var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
        {
            // IsPublic true and IsVirtual false describe the property's accessibility to the
            // serializer. They do not change how the Getter and Setter lambdas reach it.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.DTCImplementationInfoText),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.DTCImplementationInfoText)obj).FailureTypeByte,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.DTCImplementationInfoText)obj).FailureTypeByte = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "FailureTypeByte",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.DTCImplementationInfoText).GetProperty("FailureTypeByte", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null)
        };
        // Slot 2 matches the third WriteNumber/WriteString call in the direct writer, so metadata
        // and direct output list members in the same order.
        properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info2);

        // FieldIdentifierDescription is another nullable-by-reference string, read and written
        // like DiagnosticObjectIdFk.
        var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
        {
            // Same descriptor shape as the other string members; only the property name and
            // accessor lambdas differ.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.DTCImplementationInfoText),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.DTCImplementationInfoText)obj).FieldIdentifierDescription,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.DTCImplementationInfoText)obj).FieldIdentifierDescription = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "FieldIdentifierDescription",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.DTCImplementationInfoText).GetProperty("FieldIdentifierDescription", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null)
        };
        // Slot 3 holds the description string.
        properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info3);

        // CaptionId is a uint, so negative JSON numbers cannot be read into it. For example, -1
        // fails conversion instead of becoming 4294967295.
        var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
        {
            // The reflection lookup again requires typeof(uint) exactly; widening CaptionId to
            // ulong on the class would need this block changed too.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.DTCImplementationInfoText),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.DTCImplementationInfoText)obj).CaptionId,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.DTCImplementationInfoText)obj).CaptionId = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "CaptionId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.DTCImplementationInfoText).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null)
        };
        // Slot 4 holds the caption identifier.
        properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info4);

        // DefaultCaption is the last of the six members and is also a string.
        var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
        {
            // Same accessor pattern: casting obj, reading or assigning DefaultCaption.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.DTCImplementationInfoText),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.DTCImplementationInfoText)obj).DefaultCaption,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.DTCImplementationInfoText)obj).DefaultCaption = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "DefaultCaption",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.DTCImplementationInfoText).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null)
        };
        // All six slots are now filled; an unfilled slot would remain null in the returned array.
        properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info5);
        // The caller receives the array as the complete property list for
        // DTCImplementationInfoText.
        return properties;
    }

    /// <summary>
    /// Writes a DTCImplementationInfoText straight to the Utf8JsonWriter without going through the
    /// per-property descriptors. This path skips the descriptors' settings, so it must list the
    /// same members in the same order as DTCImplementationInfoTextPropInit to keep output
    /// identical.
    /// </summary>
    private void DTCImplementationInfoTextSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.DTCImplementationInfoText? value)
    {
        // A null instance becomes the JSON literal null instead of an empty object, and nothing
        // else is written.
        if (value == null)
        {
            writer.WriteNullValue();
            // Returning here keeps WriteStartObject from running on a null value, which would
            // dereference it.
            return;
        }

        // Opens the JSON object; every member write below must happen before the matching
        // WriteEndObject.
        writer.WriteStartObject();
        // Numbers go out as JSON numbers, not strings. For example, MainSoftwarePartNumberFk 12,
        // DiagnosticObjectIdFk "A1" and FailureTypeByte 3 produce 12, "A1" and 3 under the names
        // in the PropName_ fields.
        writer.WriteNumber(PropName_MainSoftwarePartNumberFk, value.MainSoftwarePartNumberFk);
        // WriteString with a null string emits a JSON null for this member rather than skipping
        // it, so every member always appears in the output.
        writer.WriteString(PropName_DiagnosticObjectIdFk, value.DiagnosticObjectIdFk);
        // The byte is written through a wider integer overload, so the output is a plain number
        // from 0 to 255.
        writer.WriteNumber(PropName_FailureTypeByte, value.FailureTypeByte);
        writer.WriteString(PropName_FieldIdentifierDescription, value.FieldIdentifierDescription);
        // CaptionId goes through the unsigned overload, so values above int.MaxValue, such as
        // 3000000000, are written unchanged.
        writer.WriteNumber(PropName_CaptionId, value.CaptionId);
        writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
        // Closes the object opened above; leaving it out would leave the writer in an unfinished
        // object state.
        writer.WriteEndObject();
    }


    /// <summary>
    /// Lazily resolves and caches the ExecutionStatus type info on first access.
    /// </summary>
    public JsonTypeInfo<ExecutionStatus> ExecutionStatus
    { 
        // Resolution goes through Options.GetTypeInfo, so a resolver configured on the options can
        // supply the info before Create_ExecutionStatus is used. The result is stored in
        // _ExecutionStatus so later reads skip the lookup. The cast assumes the resolved info is
        // typed for ExecutionStatus.
        get => _ExecutionStatus ?? (_ExecutionStatus = (JsonTypeInfo<ExecutionStatus>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ExecutionStatus)));
    }

    /// <summary>
    /// Builds the ExecutionStatus type info for the given options. It uses
    /// TryGetTypeInfoForRuntimeCustomConverter first and otherwise assembles object metadata from a
    /// parameterless constructor, the lazy property list and the direct writer.
    /// </summary>
    private JsonTypeInfo<global::Torronix.ApciPlus.Data.ExecutionStatus> Create_ExecutionStatus(global::System.Text.Json.JsonSerializerOptions options)
    {
        // When this call reports success, its returned info is used as is, and none of the object
        // metadata below is built.
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ExecutionStatus>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ExecutionStatus> jsonTypeInfo))
        {
            // Only the parameterless constructor is described, so deserialization creates an empty
            // ExecutionStatus and then assigns each property through its setter.
            var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ExecutionStatus>
            {
                // ObjectWithParameterizedConstructorCreator is null, and no constructor parameters
                // are described. Any constructor with arguments on ExecutionStatus is ignored for
                // reading.
                ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ExecutionStatus(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => ExecutionStatusPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ExecutionStatus).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                SerializeHandler = ExecutionStatusSerializeHandler
            };

            // The property list is not built here; PropertyMetadataInitializer defers
            // ExecutionStatusPropInit(options) until the serializer first needs property metadata.
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ExecutionStatus>(options, objectInfo);
            // Setting NumberHandling to null leaves number handling to the options instead of a
            // per-type override.
            jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
        }
        
        // Both branches converge here, so the info is marked as coming from this context whichever
        // path produced it.
        jsonTypeInfo.OriginatingResolver = this;
        // Returns the info to the options' resolution, which is what the ExecutionStatus accessor
        // caches.
        return jsonTypeInfo;
    }


    /// <summary>
    /// Builds the four ExecutionStatus property descriptors: Id as byte, DiagnosticObjectId as
    /// string, CaptionId as uint and DefaultCaption as string. They follow the same order as
    /// ExecutionStatusSerializeHandler.
    /// </summary>
    private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] ExecutionStatusPropInit(global::System.Text.Json.JsonSerializerOptions options)
    {
        // Length 4 must match the four descriptors assigned below.
        var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

        // Id is a byte, so only JSON numbers from 0 to 255 read successfully. For example, 300
        // fails rather than wrapping to 44.
        var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
        {
            // Converter null and NumberHandling null defer both to the options, as for the other
            // members in this file.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ExecutionStatus),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.ExecutionStatus)obj).Id,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ExecutionStatus)obj).Id = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "Id",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ExecutionStatus).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null)
        };
        // Slot 0 keeps Id first in metadata-driven output, matching the direct writer.
        properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info0);

        // DiagnosticObjectId here has no Fk suffix, unlike the DTCImplementationInfoText member,
        // so the two map to different JSON names.
        var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
        {
            // The Getter and Setter cast obj to ExecutionStatus and access DiagnosticObjectId
            // directly.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ExecutionStatus),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.ExecutionStatus)obj).DiagnosticObjectId,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ExecutionStatus)obj).DiagnosticObjectId = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "DiagnosticObjectId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ExecutionStatus).GetProperty("DiagnosticObjectId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null)
        };
        // Slot 1 holds the string identifier.
        properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info1);

        // CaptionId is again a uint, with the same non-negative range as in the other classes.
        var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
        {
            // The reflection lookup requires the CaptionId property to return uint exactly.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ExecutionStatus),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.ExecutionStatus)obj).CaptionId,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ExecutionStatus)obj).CaptionId = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "CaptionId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ExecutionStatus).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null)
        };
        // Slot 2 holds the caption identifier.
        properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info2);

        // DefaultCaption is the last ExecutionStatus member.
        var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
        {
            // The Getter and Setter cast obj to ExecutionStatus and access DefaultCaption.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.ExecutionStatus),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.ExecutionStatus)obj).DefaultCaption,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ExecutionStatus)obj).DefaultCaption = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "DefaultCaption",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ExecutionStatus).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null)
        };
        // Slot 3 completes the array; any slot left unassigned would remain null.
        properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info3);
        // Returned lazily through PropertyMetadataInitializer in Create_ExecutionStatus.
        return properties;
    }

    /// <summary>
    /// Writes an ExecutionStatus directly, bypassing the descriptors. The member order Id,
    /// DiagnosticObjectId, CaptionId, DefaultCaption must stay in step with
    /// ExecutionStatusPropInit.
    /// </summary>
    private void ExecutionStatusSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ExecutionStatus? value)
    {
        // A null instance is written as the literal null and nothing more.
        if (value == null)
        {
            writer.WriteNullValue();
            // The early return prevents dereferencing the null value below.
            return;
        }

        // Opens the object that WriteEndObject closes below.
        writer.WriteStartObject();
        // Id is written as a number. For example, Id 7 and CaptionId 42 become 7 and 42, not "7"
        // and "42".
        writer.WriteNumber(PropName_Id, value.Id);
        // A null DiagnosticObjectId is written as a JSON null member rather than omitted.
        writer.WriteString(PropName_DiagnosticObjectId, value.DiagnosticObjectId);
        writer.WriteNumber(PropName_CaptionId, value.CaptionId);
        // DefaultCaption is the final member, mirroring slot 3 of the property list.
        writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
        // Closes the ExecutionStatus object.
        writer.WriteEndObject();
    }


    /// <summary>
    /// Lazily resolves and caches the FailureComponent type info, following the same pattern as the
    /// ExecutionStatus accessor.
    /// </summary>
    public JsonTypeInfo<FailureComponent> FailureComponent
    { 
        // Options.GetTypeInfo lets the options' resolver chain decide, and the result is stored in
        // _FailureComponent for later reads.
        get => _FailureComponent ?? (_FailureComponent = (JsonTypeInfo<FailureComponent>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.FailureComponent)));
    }

    /// <summary>
    /// Builds the FailureComponent type info in the same two-branch way as Create_ExecutionStatus,
    /// using FailureComponentPropInit and FailureComponentSerializeHandler.
    /// </summary>
    private JsonTypeInfo<global::Torronix.ApciPlus.Data.FailureComponent> Create_FailureComponent(global::System.Text.Json.JsonSerializerOptions options)
    {
        // On success, the returned info is used without building object metadata here.
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.FailureComponent>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.FailureComponent> jsonTypeInfo))
        {
            // Reading creates the object with its parameterless constructor and then fills
            // properties through setters.
            var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.FailureComponent>
            {
                // No parameterized constructor is described, so one added to FailureComponent
                // would not be used for reading.
                ObjectCreator = static () => new global::Torronix.ApciPlus.Data.FailureComponent(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => FailureComponentPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FailureComponent).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                SerializeHandler = FailureComponentSerializeHandler
            };

            // Property descriptors stay unbuilt until the serializer first needs them, through the
            // deferred FailureComponentPropInit call.
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.FailureComponent>(options, objectInfo);
            // A null value means FailureComponent carries no number-handling override of its own.
            jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
        }
        
        // Marks the info as coming from this context on both branches.
        jsonTypeInfo.OriginatingResolver = this;
        // Returned to the options' resolution and cached by the FailureComponent accessor.
        return jsonTypeInfo;
    }


    /// <summary>
    /// Builds three FailureComponent descriptors, DiagnosticObjectId, CaptionId and DefaultCaption,
    /// in the order FailureComponentSerializeHandler writes them.
    /// </summary>
    private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] FailureComponentPropInit(global::System.Text.Json.JsonSerializerOptions options)
    {
        // The length must stay 3 to match the descriptors below.
        var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

        // DiagnosticObjectId is a string; the Getter and Setter cast obj to FailureComponent.
        var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.FailureComponent),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.FailureComponent)obj).DiagnosticObjectId,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.FailureComponent)obj).DiagnosticObjectId = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "DiagnosticObjectId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FailureComponent).GetProperty("DiagnosticObjectId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null)
        };
        // Slot 0 puts DiagnosticObjectId first, as in the direct writer.
        properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info0);

        // CaptionId is a uint here as well, so the same non-negative range applies when reading.
        var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.FailureComponent),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.FailureComponent)obj).CaptionId,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.FailureComponent)obj).CaptionId = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "CaptionId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FailureComponent).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null)
        };
        // Slot 1 holds the caption identifier.
        properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info1);

        // DefaultCaption is the last FailureComponent member.
        var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.String>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Torronix.ApciPlus.Data.FailureComponent),
            Converter = null,
            Getter = static (obj) => ((global::Torronix.ApciPlus.Data.FailureComponent)obj).DefaultCaption,
            Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.FailureComponent)obj).DefaultCaption = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "DefaultCaption",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FailureComponent).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null)
        };
        // Slot 2 completes the array of three.
        properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info2);
        // The array is handed back through the deferred initializer in Create_FailureComponent.
        return properties;
    }

    /// <summary>
    /// Writes a FailureComponent directly in the same member order as FailureComponentPropInit, so
    /// both paths produce the same JSON.
    /// </summary>
    private void FailureComponentSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.FailureComponent? value)
    {
        // Null becomes the literal null.
        if (value == null)
        {
            writer.WriteNullValue();
            // Stops before WriteStartObject so a null value is never dereferenced.
            return;
        }

        // Opens the object; the three writes below fill it.
        writer.WriteStartObject();
        writer.WriteString(PropName_DiagnosticObjectId, value.DiagnosticObjectId);
        // Written as a number. For example, CaptionId 5 becomes 5 under the PropName_CaptionId
        // name.
        writer.WriteNumber(PropName_CaptionId, value.CaptionId);
        writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
        // Closes the FailureComponent object.
        writer.WriteEndObject();
    }


    /// <summary>
    /// Lazily resolves and caches the FcToDtc type info, following the same pattern as the other
    /// accessors.
    /// </summary>
    public JsonTypeInfo<FcToDtc> FcToDtc
    { 
        // The result is stored in _FcToDtc after the first Options.GetTypeInfo lookup.
        get => _FcToDtc ?? (_FcToDtc = (JsonTypeInfo<FcToDtc>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.FcToDtc)));
    }

    /// <summary>
    /// Builds the FcToDtc type info with the same steps as the other Create_ methods. Its
    /// properties come from FcToDtcPropInit and its direct writer is FcToDtcSerializeHandler.
    /// </summary>
    private JsonTypeInfo<global::Torronix.ApciPlus.Data.FcToDtc> Create_FcToDtc(global::System.Text.Json.JsonSerializerOptions options)
    {
        // When this call reports success, its info is returned as is, and the object metadata
        // below is not built.
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.FcToDtc>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.FcToDtc> jsonTypeInfo))
        {
            // Only a parameterless constructor is described; reading fills properties through
            // setters after construction.
            var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.FcToDtc>
            {
                // ObjectCreator is the only construction path, since no parameterized constructor
                // or constructor parameters are given.
                ObjectCreator = static () => new global::Torronix.ApciPlus.Data.FcToDtc(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => FcToDtcPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.FcToDtc).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                SerializeHandler = FcToDtcSerializeHandler
            };

            // FcToDtcPropInit(options) runs only when the serializer first needs FcToDtc's
            // property metadata.
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.FcToDtc>(options, objectInfo);
            // No per-type number handling, so the options' setting applies.
            jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
        }
        
        // Marks this context as the source on both branches.
        jsonTypeInfo.OriginatingResolver = this;
        // Returned to the options' resolution and then cached by the FcToDtc accessor.
        return jsonTypeInfo;
    }
}
