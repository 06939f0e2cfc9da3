/*
 * Describes how the Routine, SovdTextStorage and SubRoutine types map to JSON for this serializer
 * context, and writes Routine and SovdTextStorage objects directly with a Utf8JsonWriter. Each
 * type gets an array of property descriptors with typed getter and setter delegates, and each of
 * the two handlers above writes the same members in the same order as its descriptor array. The
 * public SovdTextStorage and SubRoutine accessors ask Options for type info once and cache it in a
 * backing field. Each Create method builds object metadata from a parameterless constructor, its
 * property initializer and its serialize handler, unless the options already supply a custom
 * converter for that type.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Torronix.ApciPlus.Data.Json
{
    internal partial class DatabaseMetadataJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the eleven descriptors for Routine. The serializer uses them to read and write
        /// each member by name when it is not using the direct write handler below. Each entry
        /// pairs a static cast-and-access getter and setter with a reflection factory that finds
        /// the property by name and exact type. Public and non-public instance properties both
        /// match, and there must be no index parameters.
        /// </summary>
        private static JsonPropertyInfo[] RoutinePropInit(JsonSerializerOptions options)
        {
            // The size must match the number of infoN blocks below, because indices 0 through 10
            // are filled in sequence and nothing else is added.
            var properties = new JsonPropertyInfo[11];
            // Every descriptor leaves Converter null, so the converter comes from the property's
            // declared type through the options. IgnoreCondition and NumberHandling are left at
            // their defaults, so no per-property override applies.
            var info0 = new JsonPropertyInfoValues<string>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).DiagnosticObjectId,
                Setter = static (obj, value) => ((Routine)obj).DiagnosticObjectId = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DiagnosticObjectId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("DiagnosticObjectId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            // CreatePropertyInfo turns the plain values into a JsonPropertyInfo bound to these
            // options. The generic argument must equal the property's declared type, or the getter
            // and setter delegates would not match.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info0);
            var info1 = new JsonPropertyInfoValues<bool>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).IsSynchronous,
                Setter = static (obj, value) => ((Routine)obj).IsSynchronous = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "IsSynchronous",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("IsSynchronous", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Boolean), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<global::System.Boolean>(options, info1);
            // IsAutoStop is a nullable bool, so a missing value round-trips as JSON null rather
            // than false.
            var info2 = new JsonPropertyInfoValues<bool?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).IsAutoStop,
                Setter = static (obj, value) => ((Routine)obj).IsAutoStop = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "IsAutoStop",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("IsAutoStop", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Boolean?), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<global::System.Boolean?>(options, info2);
            // EstimatedTimeSeconds is a nullable float. Its null case is handled through the
            // NullableSingle type info in the write handler, not by a direct WriteNumber call.
            var info3 = new JsonPropertyInfoValues<global::System.Single?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).EstimatedTimeSeconds,
                Setter = static (obj, value) => ((Routine)obj).EstimatedTimeSeconds = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "EstimatedTimeSeconds",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("EstimatedTimeSeconds", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Single?), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo<global::System.Single?>(options, info3);
            // CaptionId and DescriptionId are unsigned 32-bit values, so valid JSON input ranges
            // from 0 to 4294967295. A negative number or a larger one cannot be read into them.
            var info4 = new JsonPropertyInfoValues<global::System.UInt32>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).CaptionId,
                Setter = static (obj, value) => ((Routine)obj).CaptionId = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.UInt32), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo<global::System.UInt32>(options, info4);
            var info5 = new JsonPropertyInfoValues<global::System.UInt32>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).DescriptionId,
                Setter = static (obj, value) => ((Routine)obj).DescriptionId = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DescriptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("DescriptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.UInt32), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[5] = JsonMetadataServices.CreatePropertyInfo<global::System.UInt32>(options, info5);
            var info6 = new JsonPropertyInfoValues<string>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).DefaultCaption,
                Setter = static (obj, value) => ((Routine)obj).DefaultCaption = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[6] = JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info6);
            var info7 = new JsonPropertyInfoValues<global::System.String>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).DefaultDescription,
                Setter = static (obj, value) => ((Routine)obj).DefaultDescription = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DefaultDescription",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("DefaultDescription", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.String), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[7] = JsonMetadataServices.CreatePropertyInfo<global::System.String>(options, info7);
            // ExecutionStatus is a list of nested objects. Reading it goes through the list's own
            // type info, and writing it goes through ListExecutionStatusSerializeHandler.
            var info8 = new JsonPropertyInfoValues<global::System.Collections.Generic.List<ExecutionStatus>>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).ExecutionStatus,
                Setter = static (obj, value) => ((Routine)obj).ExecutionStatus = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ExecutionStatus",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("ExecutionStatus", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Collections.Generic.List<ExecutionStatus>), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[8] = JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<ExecutionStatus>>(options, info8);
            // SubRoutines holds nested SubRoutine objects, whose own metadata comes from
            // Create_SubRoutine.
            var info9 = new JsonPropertyInfoValues<global::System.Collections.Generic.List<SubRoutine>>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).SubRoutines,
                Setter = static (obj, value) => ((Routine)obj).SubRoutines = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "SubRoutines",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("SubRoutines", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Collections.Generic.List<SubRoutine>), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[9] = JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<SubRoutine>>(options, info9);
            // LocksAvailable is a plain bool, so it is always written, as true or false.
            var info10 = new JsonPropertyInfoValues<global::System.Boolean>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Routine),
                Converter = null,
                Getter = static obj => ((Routine)obj).LocksAvailable,
                Setter = static (obj, value) => ((Routine)obj).LocksAvailable = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "LocksAvailable",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Routine).GetProperty("LocksAvailable", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Boolean), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[10] = JsonMetadataServices.CreatePropertyInfo<global::System.Boolean>(options, info10);
            // The array order sets the order in which members are listed for this type. Keep it in
            // step with the write handler if a member is added or moved.
            return properties;
        }

        /// <summary>
        /// Writes a Routine straight to the writer without consulting the descriptors above. Any
        /// change to Routine's members must be made both here and in RoutinePropInit, or the two
        /// paths will disagree.
        /// </summary>
        private void RoutineSerializeHandler(System.Text.Json.Utf8JsonWriter writer, Routine value)
        {
            // A null Routine becomes the JSON literal null instead of an object, so callers
            // serializing lists with null entries still get valid JSON.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Members are written in the same order as the descriptor array. An example:
            // IsSynchronous false, IsAutoStop null and EstimatedTimeSeconds 2.5 give false, then
            // null, then 2.5 for those three positions.
            writer.WriteStartObject();
            writer.WriteString(PropName_DiagnosticObjectId, value.DiagnosticObjectId);
            writer.WriteBoolean(PropName_IsSynchronous, value.IsSynchronous);
            // The name and the value are written separately for nullable members, because the
            // value goes through the serializer with its type info. That handles the null case,
            // which the direct Write calls here do not take for these types.
            writer.WritePropertyName(PropName_IsAutoStop);
            System.Text.Json.JsonSerializer.Serialize(writer, value.IsAutoStop, NullableBoolean);
            // NullableSingle writes a number when EstimatedTimeSeconds has a value and JSON null
            // when it does not.
            writer.WritePropertyName(PropName_EstimatedTimeSeconds);
            System.Text.Json.JsonSerializer.Serialize(writer, value.EstimatedTimeSeconds, NullableSingle);
            // Both identifiers are written as unsigned JSON numbers. With CaptionId 42 and
            // DescriptionId 0 the output holds 42 and then 0.
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteNumber(PropName_DescriptionId, value.DescriptionId);
            // The caption and description strings are written as JSON strings with escaping
            // applied by the writer. If either one is null, JSON null is written in its place.
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            writer.WriteString(PropName_DefaultDescription, value.DefaultDescription);
            // The nested lists go to their own handlers, which write either an array or null. The
            // property name must be written first so that the handler's value lands under it.
            writer.WritePropertyName(PropName_ExecutionStatus);
            ListExecutionStatusSerializeHandler(writer, value.ExecutionStatus);
            writer.WritePropertyName(PropName_SubRoutines);
            ListSubRoutineSerializeHandler(writer, value.SubRoutines);
            // The closing WriteEndObject must pair with WriteStartObject above, or the writer is
            // left inside an unfinished object.
            writer.WriteBoolean(PropName_LocksAvailable, value.LocksAvailable);
            writer.WriteEndObject();
        }

        /// <summary>
        /// On first access, fetches the type info for SovdTextStorage from Options, casts it to the
        /// typed form and stores it in _SovdTextStorage. Later calls return the stored instance.
        /// </summary>
        public JsonTypeInfo<SovdTextStorage> SovdTextStorage => _SovdTextStorage ?? (_SovdTextStorage = (JsonTypeInfo<SovdTextStorage>)Options.GetTypeInfo(typeof(SovdTextStorage)));

        /// <summary>
        /// Produces the type info for SovdTextStorage under the given options. If the options carry
        /// a custom converter for the type, that converter's info is used. Otherwise object
        /// metadata is built from the default constructor, the property initializer and the direct
        /// write handler.
        /// </summary>
        private JsonTypeInfo<SovdTextStorage> Create_SovdTextStorage(JsonSerializerOptions options)
        {
            // A matching custom converter found in the options takes precedence, and the object
            // metadata below is then skipped entirely.
            if (!TryGetTypeInfoForRuntimeCustomConverter<SovdTextStorage>(options, out JsonTypeInfo<SovdTextStorage> jsonTypeInfo))
            {
                // ObjectCreator uses the parameterless constructor, so members are filled through
                // their setters after creation. For that reason there are no constructor parameter
                // descriptors.
                var objectInfo = new JsonObjectInfoValues<SovdTextStorage>
                {
                    ObjectCreator = static () => new SovdTextStorage(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SovdTextStoragePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(SovdTextStorage).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = SovdTextStorageSerializeHandler
                };

                // CreateObjectInfo combines the values into a JsonTypeInfo tied to these options.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<SovdTextStorage>(options, objectInfo);
                // A null NumberHandling sets no type-level rule, so the options' own number
                // handling setting applies to this type.
                jsonTypeInfo.NumberHandling = null;
            }

            // OriginatingResolver is set on both branches, so the returned info always records
            // this context as its source, including when a custom converter was used.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds the two descriptors for SovdTextStorage, Id and CaptionId, in that order, with
        /// the same getter, setter and reflection pattern used for Routine.
        /// </summary>
        private static JsonPropertyInfo[] SovdTextStoragePropInit(JsonSerializerOptions options)
        {
            // The size of two must match the two entries filled below.
            var properties = new JsonPropertyInfo[2];
            // Id is a signed 32-bit integer, so unlike CaptionId it accepts negative JSON numbers.
            var info0 = new JsonPropertyInfoValues<global::System.Int32>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SovdTextStorage),
                Converter = null,
                Getter = static obj => ((SovdTextStorage)obj).Id,
                Setter = static (obj, value) => ((SovdTextStorage)obj).Id = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SovdTextStorage).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.Int32), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<global::System.Int32>(options, info0);
            // CaptionId is unsigned here too, matching the Routine member of the same name.
            var info1 = new JsonPropertyInfoValues<global::System.UInt32>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(SovdTextStorage),
                Converter = null,
                Getter = static obj => ((SovdTextStorage)obj).CaptionId,
                Setter = static (obj, value) => ((SovdTextStorage)obj).CaptionId = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(SovdTextStorage).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.UInt32), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<global::System.UInt32>(options, info1);
            return properties;
        }

        /// <summary>
        /// Writes a SovdTextStorage object directly. With Id 7 and CaptionId 42 it produces an
        /// object holding 7 and then 42 under the two name constants.
        /// </summary>
        private void SovdTextStorageSerializeHandler(System.Text.Json.Utf8JsonWriter writer, SovdTextStorage value)
        {
            // A null instance is written as the JSON literal null, and no object is started.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // The member order matches SovdTextStoragePropInit, so the direct path and the
            // descriptor path describe the same layout.
            writer.WriteStartObject();
            // Id goes through the signed overload and CaptionId through the unsigned one, so both
            // keep their full range in the output.
            writer.WriteNumber(PropName_Id, value.Id);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Lazily looks up and caches the type info for SubRoutine in _SubRoutine, in the same way
        /// as the SovdTextStorage accessor.
        /// </summary>
        public JsonTypeInfo<SubRoutine> SubRoutine => _SubRoutine ?? (_SubRoutine = (JsonTypeInfo<SubRoutine>)Options.GetTypeInfo(typeof(SubRoutine)));

        /// <summary>
        /// Produces the type info for SubRoutine in the same way as Create_SovdTextStorage. The
        /// options' custom converter is used if there is one, and otherwise object metadata is
        /// built from SubRoutinePropInit and SubRoutineSerializeHandler.
        /// </summary>
        private JsonTypeInfo<SubRoutine> Create_SubRoutine(JsonSerializerOptions options)
        {
            // When no custom converter exists, a SubRoutine is created with its parameterless
            // constructor and then filled property by property through SubRoutinePropInit.
            if (!TryGetTypeInfoForRuntimeCustomConverter<SubRoutine>(options, out JsonTypeInfo<SubRoutine> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<SubRoutine>
                {
                    ObjectCreator = static () => new SubRoutine(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SubRoutinePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(SubRoutine).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = SubRoutineSerializeHandler
                };

                // The descriptor array is not built here. The initializer delegate passed in above
                // supplies it when the metadata is created.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<SubRoutine>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks this context as the origin of the returned info on both branches, as
            // Create_SovdTextStorage does.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
