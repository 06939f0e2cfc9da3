/*
 * Turns the diagnostic database metadata graph into JSON and describes its types to
 * System.Text.Json. The root writer for DatabaseMetadata emits one object, handing each dictionary
 * and list to a per-type handler. For DatabaseStatus, DiagnosticObjectGroup and
 * DTCFieldIdentifier, the code follows one chain: a public property caches the JsonTypeInfo
 * obtained from Options, a Create_ factory builds that metadata from a parameterless constructor,
 * a lazily run property initializer and a direct serialize handler, and the handler writes the
 * object without reflection. The per-type cache fields and the PropName_ name constants are shared
 * by the accessors and handlers across the whole class.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json;

// ReSharper disable InconsistentNaming RedundantAssignment RedundantNameQualifier AssignNullToNotNullAttribute

internal partial class DatabaseMetadataJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
{
    /// <summary>
    /// Writes a DatabaseMetadata as a single JSON object by calling the writer directly, with no
    /// metadata lookup per property. Properties come out in exactly the order of the statements
    /// below: the dictionaries and lists first, then GenericItemStorageDict, SovdTextDict, and
    /// finally the three scalars. Moving a statement moves that property in the output. Each nested
    /// handler writes the value for the property name just before it.
    /// </summary>
    private void DatabaseMetadataSerializeHandler(Utf8JsonWriter writer, global::DatabaseMetadata value)
    {
        // A null root becomes the JSON literal null, not an empty object, and the method returns
        // before any braces are opened.
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        // Utf8JsonWriter expects exactly one value after each property name. Each
        // WritePropertyName here must therefore be followed by exactly one handler call; dropping
        // or doubling a call leaves the writer in an invalid state.
        writer.WritePropertyName(PropName_RoutineDict);
        DictionaryStringRoutineSerializeHandler(writer, value.RoutineDict);
        writer.WritePropertyName(PropName_ParameterDict);
        DictionaryStringParameterSerializeHandler(writer, value.ParameterDict);
        writer.WritePropertyName(PropName_DiagnosticObjectGroups);
        ListDiagnosticObjectGroupSerializeHandler(writer, value.DiagnosticObjectGroups);
        writer.WritePropertyName(PropName_PartNumberDict);
        DictionaryStringPartNumberSerializeHandler(writer, value.PartNumberDict);
        writer.WritePropertyName(PropName_Hardwares);
        ListHardwareSerializeHandler(writer, value.Hardwares);
        writer.WritePropertyName(PropName_FailureComponents);
        ListFailureComponentSerializeHandler(writer, value.FailureComponents);
        writer.WritePropertyName(PropName_FailureTypeBytes);
        ListFailureTypeByteSerializeHandler(writer, value.FailureTypeBytes);
        writer.WritePropertyName(PropName_DTCStatusFlags);
        ListDTCStatusFlagSerializeHandler(writer, value.DTCStatusFlags);
        writer.WritePropertyName(PropName_NodeNameFamilys);
        ListNodeNameFamilySerializeHandler(writer, value.NodeNameFamilys);
        writer.WritePropertyName(PropName_NodeNameTypes);
        ListNodeNameTypeSerializeHandler(writer, value.NodeNameTypes);
        writer.WritePropertyName(PropName_MeasurementSystems);
        ListMeasurementSystemSerializeHandler(writer, value.MeasurementSystems);
        writer.WritePropertyName(PropName_PhysicalDimensions);
        ListPhysicalDimensionSerializeHandler(writer, value.PhysicalDimensions);
        writer.WritePropertyName(PropName_Enums);
        ListEnumSerializeHandler(writer, value.Enums);
        writer.WritePropertyName(PropName_Units);
        ListUnitSerializeHandler(writer, value.Units);
        writer.WritePropertyName(PropName_Formulas);
        ListFormulaSerializeHandler(writer, value.Formulas);
        writer.WritePropertyName(PropName_UpdateInfos);
        ListUpdateInfoSerializeHandler(writer, value.UpdateInfos);
        writer.WritePropertyName(PropName_DatabaseStatuss);
        ListDatabaseStatusSerializeHandler(writer, value.DatabaseStatuss);
        writer.WritePropertyName(PropName_DTCFieldIdentifiers);
        ListDTCFieldIdentifierSerializeHandler(writer, value.DTCFieldIdentifiers);
        writer.WritePropertyName(PropName_DTCFlagIdentifiers);
        // Root-level DTCFlagIdentifiers uses the same list handler as the nested
        // DTCFlagIdentifiers inside each DTCFieldIdentifier, so both places produce the same
        // shape.
        ListDTCFlagIdentifierSerializeHandler(writer, value.DTCFlagIdentifiers);
        writer.WritePropertyName(PropName_Assemblys);
        ListAssemblySerializeHandler(writer, value.Assemblys);
        writer.WritePropertyName(PropName_GenericItemStorageDict);
        // This dictionary does not go through a direct handler call. It goes through
        // JsonSerializer with the DictionaryInt32GenericItemStorage type info, so whatever
        // converter that metadata carries decides its shape. System.Text.Json writes the Int32
        // keys as JSON property-name strings, so a key of 5 appears as "5".
        JsonSerializer.Serialize(writer, value.GenericItemStorageDict, DictionaryInt32GenericItemStorage);
        writer.WritePropertyName(PropName_SovdTextDict);
        DictionaryStringSovdTextStorageSerializeHandler(writer, value.SovdTextDict);
        // The three scalars use the name-and-value overloads, so they need no separate
        // WritePropertyName. RevisionID goes out as a plain JSON number.
        writer.WriteNumber(PropName_RevisionID, value.RevisionID);
        writer.WriteBoolean(PropName_HasSavedWithSplitParameterDefinitions, value.HasSavedWithSplitParameterDefinitions);
        writer.WriteBoolean(PropName_HasSavedRamOptimizations, value.HasSavedRamOptimizations);

        // Closes the object opened above; the start and end calls must stay paired, or the writer
        // rejects later output.
        writer.WriteEndObject();
    }

    /// <inheritdoc cref="global::DatabaseStatus"/>
    public JsonTypeInfo<global::DatabaseStatus> DatabaseStatus
    {
        // The ??= runs the Options lookup and cast only while the cached field is null; later
        // reads return the cached instance. If Options returned metadata for another type, the
        // cast would throw InvalidCastException.
        get => _DatabaseStatus ??= (JsonTypeInfo<global::DatabaseStatus>)Options.GetTypeInfo(typeof(global::DatabaseStatus));
    }

    /// <summary>
    /// Builds the metadata for DatabaseStatus. If the options carry a custom converter for this
    /// type at runtime, TryGetTypeInfoForRuntimeCustomConverter supplies that type info and the
    /// object description below is skipped. In both cases this context is then recorded as the
    /// resolver.
    /// </summary>
    private JsonTypeInfo<global::DatabaseStatus> Create_DatabaseStatus(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::DatabaseStatus>(options, out JsonTypeInfo<global::DatabaseStatus> objectInfo))
        {
            JsonObjectInfoValues<global::DatabaseStatus> objectInfoInit = new JsonObjectInfoValues<global::DatabaseStatus>
            {
                // Deserialization creates instances through the public parameterless constructor
                // and then fills them through the property setters. No parameterized constructor
                // is used, hence the null entries. The property initializer ignores its argument
                // and captures options; it runs only when property metadata is first needed.
                ObjectCreator = static () => new global::DatabaseStatus(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => DatabaseStatusPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::DatabaseStatus).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, [], null),
                SerializeHandler = DatabaseStatusSerializeHandler
            };

            // Setting NumberHandling to null leaves number handling to the JsonSerializerOptions
            // instead of fixing it per type.
            objectInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfoInit);
            objectInfo.NumberHandling = null;
        }
        // Set after either branch, so metadata taken from a runtime converter is also tagged with
        // this context as its origin.
        objectInfo.OriginatingResolver = this;
        return objectInfo;
    }

    /// <summary>
    /// Describes the single serializable member of DatabaseStatus, the ulong Flags. The array
    /// length must match the number of entries filled in below, here one.
    /// </summary>
    private static JsonPropertyInfo[] DatabaseStatusPropInit(JsonSerializerOptions options)
    {
        JsonPropertyInfo[] properties = new JsonPropertyInfo[1];

        // Getter and setter cast the boxed object to DatabaseStatus, so they must only receive
        // instances of that type. With JsonPropertyName null, the JSON name derives from the CLR
        // name "Flags" under the options' naming policy. AttributeProviderFactory uses reflection
        // only when attributes are actually requested.
        var info0 = new JsonPropertyInfoValues<ulong>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::DatabaseStatus),
            Converter = null,
            Getter = static obj => ((global::DatabaseStatus)obj).Flags,
            Setter = static (obj, value) => ((global::DatabaseStatus)obj).Flags = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Flags",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::DatabaseStatus).GetProperty("Flags", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(ulong), Array.Empty<global::System.Type>(), null),

        };

        // CreatePropertyInfo turns the plain description into JsonPropertyInfo bound to these
        // options.
        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

        return properties;
    }

    /// <summary>
    /// Direct writer for DatabaseStatus. It emits an object with one numeric member, or null for a
    /// null instance.
    /// </summary>
    private void DatabaseStatusSerializeHandler(Utf8JsonWriter writer, global::DatabaseStatus value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();

        // The full ulong range is written as exact integer digits. For example,
        // 18446744073709551615 appears verbatim, with no exponent or rounding in the text.
        writer.WriteNumber(PropName_Flags, value.Flags);

        writer.WriteEndObject();
    }

    /// <inheritdoc cref="global::DiagnosticObjectGroup"/>
    public JsonTypeInfo<global::DiagnosticObjectGroup> DiagnosticObjectGroup
    {
        // Same lazy caching as the DatabaseStatus accessor: Options is consulted only on first
        // use.
        get => _DiagnosticObjectGroup ??= (JsonTypeInfo<global::DiagnosticObjectGroup>)Options.GetTypeInfo(typeof(global::DiagnosticObjectGroup));
    }

    /// <summary>
    /// Mirrors Create_DatabaseStatus. The runtime converter wins if one exists; otherwise the
    /// metadata uses the parameterless constructor, the four-property initializer and the direct
    /// handler.
    /// </summary>
    private JsonTypeInfo<global::DiagnosticObjectGroup> Create_DiagnosticObjectGroup(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::DiagnosticObjectGroup>(options, out JsonTypeInfo<global::DiagnosticObjectGroup> objectInfo))
        {
            JsonObjectInfoValues<global::DiagnosticObjectGroup> objectInfoInit = new JsonObjectInfoValues<global::DiagnosticObjectGroup>
            {
                ObjectCreator = static () => new global::DiagnosticObjectGroup(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => DiagnosticObjectGroupPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::DiagnosticObjectGroup).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, [], null),
                SerializeHandler = DiagnosticObjectGroupSerializeHandler
            };

            objectInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfoInit);
            objectInfo.NumberHandling = null;
        }
        objectInfo.OriginatingResolver = this;
        return objectInfo;
    }

    /// <summary>
    /// Four members in fixed slots: Id (string), CaptionId (uint), DefaultCaption (string) and Type
    /// (string). Each infoN is stored at index N below, so adding a member means enlarging the
    /// array and adding a matching assignment.
    /// </summary>
    private static JsonPropertyInfo[] DiagnosticObjectGroupPropInit(JsonSerializerOptions options)
    {
        JsonPropertyInfo[] properties = new JsonPropertyInfo[4];

        var info0 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::DiagnosticObjectGroup),
            Converter = null,
            Getter = static obj => ((global::DiagnosticObjectGroup)obj).Id,
            Setter = static (obj, value) => ((global::DiagnosticObjectGroup)obj).Id = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Id",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::DiagnosticObjectGroup).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), Array.Empty<global::System.Type>(), null),

        };

        // CaptionId is the only numeric member of the group and is typed uint, so negative values
        // cannot be read into it.
        var info1 = new JsonPropertyInfoValues<uint>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::DiagnosticObjectGroup),
            Converter = null,
            Getter = static obj => ((global::DiagnosticObjectGroup)obj).CaptionId,
            Setter = static (obj, value) => ((global::DiagnosticObjectGroup)obj).CaptionId = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "CaptionId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::DiagnosticObjectGroup).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(uint), Array.Empty<global::System.Type>(), null),

        };

        var info2 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::DiagnosticObjectGroup),
            Converter = null,
            Getter = static obj => ((global::DiagnosticObjectGroup)obj).DefaultCaption,
            Setter = static (obj, value) => ((global::DiagnosticObjectGroup)obj).DefaultCaption = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "DefaultCaption",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::DiagnosticObjectGroup).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), Array.Empty<global::System.Type>(), null),

        };

        var info3 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::DiagnosticObjectGroup),
            Converter = null,
            Getter = static obj => ((global::DiagnosticObjectGroup)obj).Type,
            Setter = static (obj, value) => ((global::DiagnosticObjectGroup)obj).Type = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Type",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::DiagnosticObjectGroup).GetProperty("Type", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), Array.Empty<global::System.Type>(), null),

        };

        // Slot order here fixes the order of the property metadata and should stay in step with
        // the info variables above.
        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
        properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
        properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
        properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

        return properties;
    }

    /// <summary>
    /// Writes the group's four members in declaration order, or a bare null for a null group.
    /// </summary>
    private void DiagnosticObjectGroupSerializeHandler(Utf8JsonWriter writer, global::DiagnosticObjectGroup value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();

        // WriteString writes JSON null for a null string value. An Id of null therefore becomes
        // "Id": null rather than an empty string, and the same holds for DefaultCaption and Type.
        writer.WriteString(PropName_Id, value.Id);
        // A uint goes out as an unsigned JSON number, from 0 up to 4294967295.
        writer.WriteNumber(PropName_CaptionId, value.CaptionId);
        writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
        writer.WriteString(PropName_Type, value.Type);

        writer.WriteEndObject();
    }

    /// <inheritdoc cref="DTCFieldIdentifier"/>
    public JsonTypeInfo<DTCFieldIdentifier> DTCFieldIdentifier
    {
        // Lazily cached type info for DTCFieldIdentifier, resolved through Options on first
        // access.
        get => _DTCFieldIdentifier ??= (JsonTypeInfo<DTCFieldIdentifier>)Options.GetTypeInfo(typeof(DTCFieldIdentifier));
    }

    /// <summary>
    /// Same factory shape as the other types. A runtime custom converter, if present, replaces the
    /// object description built here.
    /// </summary>
    private JsonTypeInfo<DTCFieldIdentifier> Create_DTCFieldIdentifier(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<DTCFieldIdentifier>(options, out JsonTypeInfo<DTCFieldIdentifier> objectInfo))
        {
            JsonObjectInfoValues<DTCFieldIdentifier> objectInfoInit = new JsonObjectInfoValues<DTCFieldIdentifier>
            {
                ObjectCreator = static () => new DTCFieldIdentifier(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => DTCFieldIdentifierPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(DTCFieldIdentifier).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, [], null),
                SerializeHandler = DTCFieldIdentifierSerializeHandler
            };

            objectInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfoInit);
            objectInfo.NumberHandling = null;
        }
        objectInfo.OriginatingResolver = this;
        return objectInfo;
    }

    /// <summary>
    /// Four members: Id (int), Value (string) and two lists, DTCImplementationInfoTexts and
    /// DTCFlagIdentifiers. Metadata for the list element types is resolved through the options when
    /// these properties are used.
    /// </summary>
    private static JsonPropertyInfo[] DTCFieldIdentifierPropInit(JsonSerializerOptions options)
    {
        JsonPropertyInfo[] properties = new JsonPropertyInfo[4];

        var info0 = new JsonPropertyInfoValues<int>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(DTCFieldIdentifier),
            Converter = null,
            Getter = static obj => ((DTCFieldIdentifier)obj).Id,
            Setter = static (obj, value) => ((DTCFieldIdentifier)obj).Id = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Id",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(DTCFieldIdentifier).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(int), Array.Empty<global::System.Type>(), null),

        };

        var info1 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(DTCFieldIdentifier),
            Converter = null,
            Getter = static obj => ((DTCFieldIdentifier)obj).Value,
            Setter = static (obj, value) => ((DTCFieldIdentifier)obj).Value = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "Value",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(DTCFieldIdentifier).GetProperty("Value", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), Array.Empty<global::System.Type>(), null),

        };

        // The property type is List<DTCImplementationInfoText>. Deserialization therefore assigns
        // a whole new list through the setter rather than adding to an existing one.
        var info2 = new JsonPropertyInfoValues<global::System.Collections.Generic.List<DTCImplementationInfoText>>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(DTCFieldIdentifier),
            Converter = null,
            Getter = static obj => ((DTCFieldIdentifier)obj).DTCImplementationInfoTexts,
            Setter = static (obj, value) => ((DTCFieldIdentifier)obj).DTCImplementationInfoTexts = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "DTCImplementationInfoTexts",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(DTCFieldIdentifier).GetProperty("DTCImplementationInfoTexts", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(global::System.Collections.Generic.List<DTCImplementationInfoText>), Array.Empty<global::System.Type>(), null),

        };

        // The nested flag identifiers are described the same way as the text list. Their element
        // type info comes from the DTCFlagIdentifier accessor at the end of this class.
        var info3 = new JsonPropertyInfoValues<global::System.Collections.Generic.List<DTCFlagIdentifier>>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(DTCFieldIdentifier),
            Converter = null,
            Getter = static obj => ((DTCFieldIdentifier)obj).DTCFlagIdentifiers,
            Setter = static (obj, value) => ((DTCFieldIdentifier)obj).DTCFlagIdentifiers = value,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "DTCFlagIdentifiers",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(DTCFieldIdentifier).GetProperty("DTCFlagIdentifiers", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(global::System.Collections.Generic.List<DTCFlagIdentifier>), Array.Empty<global::System.Type>(), null),

        };

        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
        properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
        properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
        properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

        return properties;
    }

    /// <summary>
    /// Writes the identifier's two scalars and then both nested lists. Each list goes through its
    /// own list handler right after its property name, so the nesting matches the root writer's
    /// handling of the same list types.
    /// </summary>
    private void DTCFieldIdentifierSerializeHandler(Utf8JsonWriter writer, DTCFieldIdentifier value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();

        // Id is a signed int, so a negative value such as -1 is written as -1.
        writer.WriteNumber(PropName_Id, value.Id);
        writer.WriteString(PropName_Value, value.Value);
        writer.WritePropertyName(PropName_DTCImplementationInfoTexts);
        ListDTCImplementationInfoTextSerializeHandler(writer, value.DTCImplementationInfoTexts);
        writer.WritePropertyName(PropName_DTCFlagIdentifiers);
        ListDTCFlagIdentifierSerializeHandler(writer, value.DTCFlagIdentifiers);

        writer.WriteEndObject();
    }

    /// <inheritdoc cref="DTCFlagIdentifier"/>
    public JsonTypeInfo<DTCFlagIdentifier> DTCFlagIdentifier
    {
        // Lazily cached type info for DTCFlagIdentifier. It is used both for the root-level list
        // and for the lists nested in each DTCFieldIdentifier.
        get => _DTCFlagIdentifier ??= (JsonTypeInfo<DTCFlagIdentifier>)Options.GetTypeInfo(typeof(DTCFlagIdentifier));
    }
}
