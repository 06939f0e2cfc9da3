/*
 * Supplies System.Text.Json contracts for the Routine and SubRoutine model types, so they can be
 * read and written through typed delegates instead of reflection over their members. For Routine,
 * RoutinePropInit describes its eleven properties, and RoutineSerializeHandler writes the same
 * eleven properties straight to a Utf8JsonWriter in the same order, handing the two nested lists
 * to list handlers. For SubRoutine, the SubRoutine property resolves its JsonTypeInfo through
 * Options once and caches it. Create_SubRoutine builds the object contract from a parameterless
 * constructor, SubRoutinePropInit and SubRoutineSerializeHandler. Both Routine paths hold their
 * own copy of the property list, so they must be kept in step with the model class and with each
 * other.
 */
using Torronix.ApciPlus.Data.Model;

namespace Torronix.ApciPlus.Data.Json;

internal partial class MainSoftwareJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
{
    /// <summary>
    /// Builds the per-property contract for Routine that the serializer uses when reading JSON and
    /// on its metadata-driven path. Each entry pairs a property name and type with static getter
    /// and setter delegates that cast the boxed object to Routine. The entries follow the same
    /// order that RoutineSerializeHandler writes.
    /// </summary>
    private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] RoutinePropInit(global::System.Text.Json.JsonSerializerOptions options)
    {
        // The size is fixed at 11, and indices 0 through 10 are filled below. Adding a property to
        // the contract needs a larger array and a new entry, or a slot stays null.
        var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[11];

        // For this string property, the null-forgiving operator in the setter only silences
        // nullability warnings and checks nothing at run time, so a null read from JSON is stored
        // as null.
        var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
        {
            // These flags describe the member as a public, non-virtual instance property. With
            // Converter null, the converter for the property type is taken from the options.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Torronix.ApciPlus.Data.Model.Routine),
            Converter = null,
            Getter = static obj => ((Torronix.ApciPlus.Data.Model.Routine)obj).DiagnosticObjectId,
            Setter = static (obj, value) => ((Torronix.ApciPlus.Data.Model.Routine)obj).DiagnosticObjectId = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "DiagnosticObjectId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.Model.Routine).GetProperty("DiagnosticObjectId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
        };
        // CreatePropertyInfo binds the description to the options passed into RoutinePropInit, so
        // the resulting entry belongs to that options instance.
        properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
        // IsSynchronous is a non-nullable bool, so the `value!` in its setter has no effect. A
        // JSON null cannot be read into it as false.
        var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Torronix.ApciPlus.Data.Model.Routine),
            Converter = null,
            Getter = static obj => ((Torronix.ApciPlus.Data.Model.Routine)obj).IsSynchronous,
            Setter = static (obj, value) => ((Torronix.ApciPlus.Data.Model.Routine)obj).IsSynchronous = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "IsSynchronous",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.Model.Routine).GetProperty("IsSynchronous", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
        };
        properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info1);
        // IsAutoStop is bool?, so unlike IsSynchronous it can hold and round-trip a JSON null.
        var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool?>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Torronix.ApciPlus.Data.Model.Routine),
            Converter = null,
            Getter = static obj => ((Torronix.ApciPlus.Data.Model.Routine)obj).IsAutoStop,
            Setter = static (obj, value) => ((Torronix.ApciPlus.Data.Model.Routine)obj).IsAutoStop = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "IsAutoStop",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.Model.Routine).GetProperty("IsAutoStop", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
        };
        properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool?>(options, info2);
        // EstimatedTimeSeconds is float?. NumberHandling null leaves quoted-number handling to the
        // options, so with default options 2.5 is accepted but the string "2.5" is not.
        var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float?>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Torronix.ApciPlus.Data.Model.Routine),
            Converter = null,
            Getter = static obj => ((Torronix.ApciPlus.Data.Model.Routine)obj).EstimatedTimeSeconds,
            Setter = static (obj, value) => ((Torronix.ApciPlus.Data.Model.Routine)obj).EstimatedTimeSeconds = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "EstimatedTimeSeconds",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.Model.Routine).GetProperty("EstimatedTimeSeconds", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(float?), global::System.Array.Empty<global::System.Type>(), null),
        };
        properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<float?>(options, info3);
        // CaptionId is a uint, so a negative JSON number, or one above 4294967295, cannot be read
        // into it.
        var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Torronix.ApciPlus.Data.Model.Routine),
            Converter = null,
            Getter = static obj => ((Torronix.ApciPlus.Data.Model.Routine)obj).CaptionId,
            Setter = static (obj, value) => ((Torronix.ApciPlus.Data.Model.Routine)obj).CaptionId = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "CaptionId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.Model.Routine).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null),
        };
        properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info4);
        // DescriptionId follows the same uint rules as CaptionId.
        var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Torronix.ApciPlus.Data.Model.Routine),
            Converter = null,
            Getter = static obj => ((Torronix.ApciPlus.Data.Model.Routine)obj).DescriptionId,
            Setter = static (obj, value) => ((Torronix.ApciPlus.Data.Model.Routine)obj).DescriptionId = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "DescriptionId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.Model.Routine).GetProperty("DescriptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null),
        };
        properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info5);
        // DefaultCaption is a plain string property, with the same null behaviour as
        // DiagnosticObjectId.
        var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Torronix.ApciPlus.Data.Model.Routine),
            Converter = null,
            Getter = static obj => ((Torronix.ApciPlus.Data.Model.Routine)obj).DefaultCaption,
            Setter = static (obj, value) => ((Torronix.ApciPlus.Data.Model.Routine)obj).DefaultCaption = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "DefaultCaption",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.Model.Routine).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
        };
        properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info6);
        // DefaultDescription is another string entry, set up the same way as DefaultCaption.
        var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Torronix.ApciPlus.Data.Model.Routine),
            Converter = null,
            Getter = static obj => ((Torronix.ApciPlus.Data.Model.Routine)obj).DefaultDescription,
            Setter = static (obj, value) => ((Torronix.ApciPlus.Data.Model.Routine)obj).DefaultDescription = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "DefaultDescription",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.Model.Routine).GetProperty("DefaultDescription", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
        };
        properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info7);
        // ExecutionStatus is referenced without a namespace, so it resolves through the using
        // directive for Torronix.ApciPlus.Data.Model.
        var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<ExecutionStatus>>
        {
            // The getter returns the list reference held by the Routine, not a copy. On reading,
            // the setter replaces the whole list with the one built from JSON.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Torronix.ApciPlus.Data.Model.Routine),
            Converter = null,
            Getter = static obj => ((Torronix.ApciPlus.Data.Model.Routine)obj).ExecutionStatus,
            Setter = static (obj, value) => ((Torronix.ApciPlus.Data.Model.Routine)obj).ExecutionStatus = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "ExecutionStatus",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.Model.Routine).GetProperty("ExecutionStatus", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Collections.Generic.List<ExecutionStatus>), global::System.Array.Empty<global::System.Type>(), null),
        };
        properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<ExecutionStatus>>(options, info8);
        // SubRoutines is a list of nested objects, so each element is handled by the SubRoutine
        // contract rather than by anything in this entry.
        var info9 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<Torronix.ApciPlus.Data.Model.SubRoutine>>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Torronix.ApciPlus.Data.Model.Routine),
            Converter = null,
            Getter = static obj => ((Torronix.ApciPlus.Data.Model.Routine)obj).SubRoutines,
            Setter = static (obj, value) => ((Torronix.ApciPlus.Data.Model.Routine)obj).SubRoutines = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "SubRoutines",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.Model.Routine).GetProperty("SubRoutines", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Collections.Generic.List<Torronix.ApciPlus.Data.Model.SubRoutine>), global::System.Array.Empty<global::System.Type>(), null),
        };
        properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<Torronix.ApciPlus.Data.Model.SubRoutine>>(options, info9);
        var info10 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
        {
            // LocksAvailable fills index 10, the last slot of the eleven-element array.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Torronix.ApciPlus.Data.Model.Routine),
            Converter = null,
            Getter = static obj => ((Torronix.ApciPlus.Data.Model.Routine)obj).LocksAvailable,
            Setter = static (obj, value) => ((Torronix.ApciPlus.Data.Model.Routine)obj).LocksAvailable = value!,
            IgnoreCondition = null,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = null,
            PropertyName = "LocksAvailable",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.Model.Routine).GetProperty("LocksAvailable", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
        };
        properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info10);

        // Every slot has been assigned by this point, in the same order as the write sequence in
        // RoutineSerializeHandler.
        return properties;
    }
    /// <summary>
    /// Writes a Routine straight to the writer, taking property names from the PropName_ fields
    /// rather than from the JsonPropertyInfo entries above. Any change to Routine's serialized
    /// properties therefore has to be made here as well as in RoutinePropInit.
    /// </summary>
    private void RoutineSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, Torronix.ApciPlus.Data.Model.Routine? value)
    {
        // A null Routine becomes a single JSON null, and no object is started.
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        // Each of the eleven properties is written exactly once between WriteStartObject and
        // WriteEndObject.
        writer.WriteStartObject();

        // Utf8JsonWriter.WriteString writes a JSON null when the string is null, so a null
        // DiagnosticObjectId still appears with a null value rather than being left out.
        writer.WriteString(PropName_DiagnosticObjectId, value.DiagnosticObjectId);
        writer.WriteBoolean(PropName_IsSynchronous, value.IsSynchronous);
        // A nullable value has no direct writer overload here, so its name is written first and
        // the value goes through the NullableBoolean contract. For example, IsAutoStop null gives
        // null, and true gives true.
        writer.WritePropertyName(PropName_IsAutoStop);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.IsAutoStop, NullableBoolean);
        // Same pattern as IsAutoStop, through NullableSingle. An EstimatedTimeSeconds of 2.5f is
        // written as 2.5, and null as null.
        writer.WritePropertyName(PropName_EstimatedTimeSeconds);
        global::System.Text.Json.JsonSerializer.Serialize(writer, value.EstimatedTimeSeconds, NullableSingle);
        // A uint is written as a bare JSON number, so CaptionId 42 appears as 42 rather than "42".
        writer.WriteNumber(PropName_CaptionId, value.CaptionId);
        writer.WriteNumber(PropName_DescriptionId, value.DescriptionId);
        writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
        writer.WriteString(PropName_DefaultDescription, value.DefaultDescription);
        // Only the property name is written here. ListExecutionStatusSerializeHandler is then
        // called at the value position, so the two calls must stay in this order.
        writer.WritePropertyName(PropName_ExecutionStatus);
        this.ListExecutionStatusSerializeHandler(writer, value.ExecutionStatus);
        // SubRoutines uses the same name-then-handler pattern, so the nested array is written
        // inside this Routine object.
        writer.WritePropertyName(PropName_SubRoutines);
        this.ListSubRoutineSerializeHandler(writer, value.SubRoutines);
        // LocksAvailable is written last, matching its last place in RoutinePropInit.
        writer.WriteBoolean(PropName_LocksAvailable, value.LocksAvailable);

        // Closes the object opened above, so the writer returns to the depth it had before this
        // handler ran.
        writer.WriteEndObject();
    }
    /// <summary>
    /// Defines the source generated JSON serialization contract for the <see
    /// cref="Torronix.ApciPlus.Data.Model.SubRoutine"/> type.
    /// </summary>
    public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<Torronix.ApciPlus.Data.Model.SubRoutine> SubRoutine
    {
        // On first read, the type info is resolved through Options.GetTypeInfo, cast to the
        // SubRoutine-specific type and stored in _SubRoutine. Later reads return the stored
        // instance without resolving again.
        get => _SubRoutine ?? (_SubRoutine = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<Torronix.ApciPlus.Data.Model.SubRoutine>)Options.GetTypeInfo(typeof(Torronix.ApciPlus.Data.Model.SubRoutine)));
    }

    /// <summary>
    /// Builds the SubRoutine contract for the given options, unless those options already supply a
    /// custom converter for the type.
    /// </summary>
    private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<Torronix.ApciPlus.Data.Model.SubRoutine> Create_SubRoutine(global::System.Text.Json.JsonSerializerOptions options)
    {
        global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<Torronix.ApciPlus.Data.Model.SubRoutine>? jsonTypeInfo;
        // If the options hold a converter for SubRoutine, the info built around that converter is
        // used as is, and none of the object metadata below is created.
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.Model.SubRoutine>(options, out jsonTypeInfo))
        {
            // The property initializer ignores its argument and captures the options given to
            // Create_SubRoutine, so the property list is bound to the same options as the object
            // info.
            var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.Model.SubRoutine>
            {
                // Only a parameterless constructor is wired up, with no parameterized creator. On
                // reading, an empty SubRoutine is created first and its properties are then set
                // one by one.
                ObjectCreator = static () => new global::Torronix.ApciPlus.Data.Model.SubRoutine(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => SubRoutinePropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Model.SubRoutine).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                SerializeHandler = SubRoutineSerializeHandler,
            };

            // CreateObjectInfo combines the creator, the property initializer and the fast
            // SerializeHandler into one JsonTypeInfo for these options.
            jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.Model.SubRoutine>(options, objectInfo);
            // A null NumberHandling means the type takes its number handling from the options
            // instead of overriding it.
            jsonTypeInfo.NumberHandling = null;
        }

        // This runs on both branches, so the info records this context as its originating resolver
        // whether or not a custom converter was found.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
}
