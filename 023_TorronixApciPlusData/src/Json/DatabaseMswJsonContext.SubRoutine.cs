/*
 * Provides part of a System.Text.Json source-generated serializer context, covering the `Routine`
 * and `SubRoutine` data types. `RoutinePropInit` builds per-property metadata for `Routine`: a
 * name, getter, setter and attribute lookup for each of its 11 properties.
 * `RoutineSerializeHandler` is a fast-path writer that emits the same properties, in the same
 * order, straight to a `Utf8JsonWriter` without consulting that metadata. For `SubRoutine`, the
 * `SubRoutine` property lazily fetches and caches its type info from `Options`, and
 * `Create_SubRoutine` builds that type info from a parameterless constructor, a deferred property
 * initializer and a fast-path serialize handler.
 */
#nullable disable

namespace Torronix.ApciPlus.Data.Json
{
    using global::System;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    internal partial class DatabaseMswJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Returns the metadata array for the 11 `Routine` properties, in the order
        /// `DiagnosticObjectId`, `IsSynchronous`, `IsAutoStop`, `EstimatedTimeSeconds`,
        /// `CaptionId`, `DescriptionId`, `DefaultCaption`, `DefaultDescription`, `ExecutionStatus`,
        /// `SubRoutines`, `LocksAvailable`. Every getter and setter casts the untyped instance to
        /// `Routine`, so handing them any other object throws `InvalidCastException`. Each entry is
        /// bound to the `options` passed in, so the array belongs to that one options instance.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessageAttribute("ReflectionAnalysis", "IL3050:RequiresDynamicCode", Justification = "Suppression is required for source generation.")]
        [global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessageAttribute("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "Suppression is required for source generation.")]
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] RoutinePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array length must equal the number of entries filled below. Adding a property to
            // `Routine` means growing this length, adding a new `infoN` block with the next index,
            // and adding a matching write in `RoutineSerializeHandler`.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[11];

            // `Converter` set to null means the converter for string comes from `options`.
            // `JsonPropertyName` set to null means no explicit JSON name is given, so the CLR name
            // `DiagnosticObjectId` is used, subject to any naming policy in `options`. The null
            // `IgnoreCondition` and `NumberHandling` likewise defer to the options-level settings.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Routine),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Routine)obj).DiagnosticObjectId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Routine)obj).DiagnosticObjectId = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "DiagnosticObjectId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Routine).GetProperty("DiagnosticObjectId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            // `CreatePropertyInfo` turns the plain values into a `JsonPropertyInfo` tied to
            // `options`. The generic argument must match the property's declared type, here
            // string.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

            // The property is a non-nullable bool, so the default bool converter rejects a JSON
            // null for `IsSynchronous` when reading; only true or false tokens are accepted.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Routine),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Routine)obj).IsSynchronous,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Routine)obj).IsSynchronous = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "IsSynchronous",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Routine).GetProperty("IsSynchronous", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info1);

            // Unlike `IsSynchronous`, this property is `bool?`, so a JSON null reads back as null
            // and a missing value stays null.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Routine),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Routine)obj).IsAutoStop,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Routine)obj).IsAutoStop = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "IsAutoStop",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Routine).GetProperty("IsAutoStop", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool?), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool?>(options, info2);

            // Because `NumberHandling` is null, whether a quoted number such as "12.5" is accepted
            // for `EstimatedTimeSeconds` depends on the number handling configured in `options`.
            // An unquoted 12.5 reads as 12.5f.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<float?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Routine),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Routine)obj).EstimatedTimeSeconds,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Routine)obj).EstimatedTimeSeconds = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "EstimatedTimeSeconds",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Routine).GetProperty("EstimatedTimeSeconds", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(float?), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<float?>(options, info3);

            // `CaptionId` is a uint, so the default converter only accepts whole numbers from 0 to
            // 4294967295. A negative number or a fraction such as -1 or 2.5 fails when read.
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Routine),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Routine)obj).CaptionId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Routine)obj).CaptionId = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Routine).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info4);

            // `DescriptionId` has the same uint range and reading rules as `CaptionId` at index 4.
            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Routine),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Routine)obj).DescriptionId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Routine)obj).DescriptionId = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "DescriptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Routine).GetProperty("DescriptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info5);

            // `DefaultCaption` is a string with no converter or ignore rule of its own, so it
            // behaves like `DiagnosticObjectId` at index 0.
            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Routine),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Routine)obj).DefaultCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Routine)obj).DefaultCaption = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Routine).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info6);

            var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Routine),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Routine)obj).DefaultDescription,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Routine)obj).DefaultDescription = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "DefaultDescription",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Routine).GetProperty("DefaultDescription", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info7);

            // `ExecutionStatus` is a list. Only the list's own accessor is described here; how
            // each `ExecutionStatus` element is read or written is resolved through the element
            // type's own metadata, not by this entry.
            var info8 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ExecutionStatus>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Routine),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Routine)obj).ExecutionStatus,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Routine)obj).ExecutionStatus = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "ExecutionStatus",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Routine).GetProperty("ExecutionStatus", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ExecutionStatus>), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[8] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ExecutionStatus>>(options, info8);

            // `SubRoutines` nests another serialized type. Its element metadata is the
            // `SubRoutine` type info that `Create_SubRoutine` builds further down.
            var info9 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.SubRoutine>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Routine),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Routine)obj).SubRoutines,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Routine)obj).SubRoutines = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "SubRoutines",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Routine).GetProperty("SubRoutines", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.SubRoutine>), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[9] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.SubRoutine>>(options, info9);

            var info10 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Routine),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Routine)obj).LocksAvailable,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Routine)obj).LocksAvailable = value,
                IgnoreCondition = default(global::System.Text.Json.Serialization.JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?),
                PropertyName = "LocksAvailable",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Routine).GetProperty("LocksAvailable", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[10] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info10);

            // The array is handed back fully populated, with indexes 0 through 10 each set exactly
            // once.
            return properties;
        }

        /// <summary>
        /// Writes a `Routine` as one JSON object by calling writer methods directly, without
        /// walking the metadata from `RoutinePropInit`. Every property is written unconditionally,
        /// in the same order as the metadata array. A null string property is written as a JSON
        /// null, not skipped.
        /// </summary>
        private void RoutineSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.Routine value)
        {
            // A null `Routine` becomes the JSON literal null instead of an object. This lets a
            // null entry inside a containing list or property be written out without throwing.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // The `PropName_` values supply the property names. Each call writes a name and its
            // value together, for example `"IsSynchronous":true`.
            writer.WriteString(PropName_DiagnosticObjectId, value.DiagnosticObjectId);
            writer.WriteBoolean(PropName_IsSynchronous, value.IsSynchronous);
            // The nullable values have no single writer call that covers null, so the name is
            // written first. `JsonSerializer.Serialize`, given the `NullableBoolean` type info,
            // then writes only the value: true, false or null.
            writer.WritePropertyName(PropName_IsAutoStop);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.IsAutoStop, NullableBoolean);
            // Same two-step pattern for `float?`, using the `NullableSingle` type info. For
            // example, a value of 3.5 produces `"EstimatedTimeSeconds":3.5`, and no value produces
            // `"EstimatedTimeSeconds":null`.
            writer.WritePropertyName(PropName_EstimatedTimeSeconds);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.EstimatedTimeSeconds, NullableSingle);
            // The uint values are written as plain JSON numbers. For example, a `CaptionId` of 42
            // becomes `"CaptionId":42`.
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteNumber(PropName_DescriptionId, value.DescriptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            writer.WriteString(PropName_DefaultDescription, value.DefaultDescription);
            // The list properties are written by writing the name here and then passing the value
            // to the list-specific handler, which writes the array value itself.
            writer.WritePropertyName(PropName_ExecutionStatus);
            ListExecutionStatusSerializeHandler(writer, value.ExecutionStatus);
            // `SubRoutines` goes through `ListSubRoutineSerializeHandler`, so the nested objects
            // are written inside this `Routine` object before `LocksAvailable` is emitted.
            writer.WritePropertyName(PropName_SubRoutines);
            ListSubRoutineSerializeHandler(writer, value.SubRoutines);
            writer.WriteBoolean(PropName_LocksAvailable, value.LocksAvailable);

            // Closes the object opened by `WriteStartObject`. This call must come after the last
            // property, or the writer is left in an unfinished object.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Exposes the `SubRoutine` type info for this context. The first read fetches it through
        /// `Options.GetTypeInfo`, casts it to the generic `JsonTypeInfo&lt;SubRoutine&gt;`, and
        /// stores it in `_SubRoutine`; later reads return the stored instance.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessageAttribute("ReflectionAnalysis", "IL3050:RequiresDynamicCode", Justification = "Suppression is required for source generation.")]
        [global::System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessageAttribute("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "Suppression is required for source generation.")]
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.SubRoutine> SubRoutine
        {
            get => _SubRoutine ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.SubRoutine>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.SubRoutine));
        }

        /// <summary>
        /// Builds the type info for `SubRoutine` under the given options. If
        /// `TryGetTypeInfoForRuntimeCustomConverter` yields a type info, that one is used as is.
        /// Otherwise an object-based type info is assembled from the values below.
        /// </summary>
        global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.SubRoutine> Create_SubRoutine(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.SubRoutine>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.SubRoutine> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.SubRoutine>
                {
                    // Deserialization creates a `SubRoutine` with its parameterless constructor
                    // and then assigns properties through their setters. With
                    // `ObjectWithParameterizedConstructorCreator` set to null, no
                    // constructor-argument binding takes place.
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.SubRoutine(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SubRoutinePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.SubRoutine).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = SubRoutineSerializeHandler,
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.SubRoutine>(options, objectInfo);
                // Leaving type-level `NumberHandling` null means number reading and writing for
                // `SubRoutine` follows the setting in `options`.
                jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
            }
            // Runs on both branches, including the runtime-converter one, so the returned type
            // info always records this context as the resolver that produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#nullable restore
