/*
 * Writes JSON for Parameter objects and builds serializer metadata for PartNumber and Routine on
 * one shared serializer context. Parameter objects are written directly by a handler that emits a
 * fixed sequence of properties. That handler passes nested flag, access-mode and list values to
 * other handlers or to JsonSerializer with this context's type info. PartNumber and Routine each
 * get a lazily cached type-info property and a factory that builds object metadata (constructor,
 * property accessors, serialize handler) unless the options carry a converter for that type. The
 * PropName_ fields and the _PartNumber and _Routine backing fields are state shared with the rest
 * of the partial class.
 */
using System.CodeDom.Compiler;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;

#pragma warning disable CS8618 // Non-nullable field is uninitialized.
#pragma warning disable CS0219 // Variable is assigned but its value is never used
#pragma warning disable IL2026 // Members annotated with 'RequiresUnreferencedCodeAttribute'
#pragma warning disable IL3050 // Members annotated with 'RequiresDynamicCodeAttribute'

namespace Torronix.ApciPlus.Data.Json
{
    internal partial class MainSoftwareJsonContext : JsonSerializerContext
    {
        /// <summary>
        /// Serializes a Parameter by writing each property itself in a fixed order, with no
        /// per-property metadata lookup; property names come from the PropName_ fields shared
        /// across the context.
        /// </summary>
        private void ParameterSerializeHandler(Utf8JsonWriter writer, Parameter? value)
        {
            // A null Parameter becomes the JSON literal null rather than an empty object.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Every path after this must reach WriteEndObject, or the writer is left inside an
            // unfinished object.
            writer.WriteStartObject();

            // WriteString with a null string emits JSON null for that property, so null string
            // members here and below do not throw.
            writer.WriteString(PropName_ParameterCode, value.ParameterCode);

            // Flag values are written as a name first, then the value through JsonSerializer with
            // this context's type info, so their JSON form follows that type info rather than
            // being fixed here.
            writer.WritePropertyName(PropName_PolicyFlags);
            JsonSerializer.Serialize(writer, value.PolicyFlags, PolicyFlags);

            writer.WritePropertyName(PropName_PresentationFlags);
            JsonSerializer.Serialize(writer, value.PresentationFlags, PresentationFlags);

            writer.WriteString(PropName_Audiences, value.Audiences);
            writer.WriteString(PropName_DataDefinition, value.DataDefinition);
            // Numbers written with WriteNumber are always unquoted, whatever number-handling
            // setting the options carry, because the handler bypasses the converters.
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteNumber(PropName_DescriptionId, value.DescriptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            writer.WriteString(PropName_DefaultDescription, value.DefaultDescription);
            writer.WriteBoolean(PropName_Controllable, value.Controllable);
            writer.WriteBoolean(PropName_ResetToDefaultSupport, value.ResetToDefaultSupport);

            // Same name-then-value pattern as the flags: the access mode's representation is
            // decided by the AccessModeType type info.
            writer.WritePropertyName(PropName_AccessMode);
            JsonSerializer.Serialize(writer, value.AccessMode, AccessModeType);

            // The list value is written by calling ListStringSerializeHandler directly instead of
            // going through JsonSerializer.
            writer.WritePropertyName(PropName_DiagnosticObjectGroupIds);
            ListStringSerializeHandler(writer, value.DiagnosticObjectGroupIds);

            // The min and max references are plain string values at this level; a null reference
            // is written as JSON null.
            writer.WriteString(PropName_MinParameterRef, value.MinParameterRef);
            writer.WriteString(PropName_MaxParameterRef, value.MaxParameterRef);
            writer.WriteString(PropName_SovdCategory, value.SovdCategory);
            writer.WriteBoolean(PropName_LocksAvailable, value.LocksAvailable);

            // The JSON property order is exactly the order of the write calls above, so reordering
            // them changes the output text.
            writer.WriteEndObject();
        }

        /// <summary>
        /// On first read asks Options for the PartNumber type info and stores it in _PartNumber;
        /// later reads return the stored instance without another lookup.
        /// </summary>
        public JsonTypeInfo<PartNumber> PartNumber => _PartNumber ??= (JsonTypeInfo<PartNumber>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber));

        /// <summary>
        /// Builds the metadata the serializer uses to create, read and write PartNumber instances
        /// under the given options.
        /// </summary>
        private JsonTypeInfo<PartNumber> Create_PartNumber(JsonSerializerOptions options)
        {
            // When the options hold a converter for PartNumber, type info built around that
            // converter is used and the object metadata below is skipped.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber>(options, out JsonTypeInfo<PartNumber>? jsonTypeInfo))
            {
                // The parameterless constructor creates instances on read, PartNumberPropInit
                // supplies property metadata only when it is first needed, and
                // PartNumberSerializeHandler is offered as the write path; the constructor is
                // looked up by reflection only when its attributes are requested.
                JsonObjectInfoValues<PartNumber> objectInfo = new JsonObjectInfoValues<PartNumber>
                {
                    ObjectCreator = () => new global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = (_) => PartNumberPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null)!,
                    SerializeHandler = PartNumberSerializeHandler
                };

                // Combines the options and the values above into the PartNumber type info.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<PartNumber>(options, objectInfo);
                // Null number handling leaves quoting of numeric members to the options' own
                // setting.
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks this context as the resolver that produced the info, in both the converter
            // branch and the metadata branch.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns metadata for the five PartNumber properties in this order: Id, Value, CaptionId,
        /// DefaultCaption, ModuleType.
        /// </summary>
        private static JsonPropertyInfo[] PartNumberPropInit(JsonSerializerOptions options)
        {
            // The array size must match the number of info blocks below; adding a property means
            // growing it and filling the next index.
            JsonPropertyInfo[] properties = new JsonPropertyInfo[5];

            // Id is an int read and written through static lambdas that cast the object to
            // PartNumber; a null Converter lets the options supply the default int converter.
            JsonPropertyInfoValues<int> info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber),
                Converter = null,
                Getter = static (obj) => ((global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber)obj).Id,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber)obj).Id = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = /*Id*/ "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber).GetProperty("Id", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null)!
            };

            // Each CreatePropertyInfo call binds one set of values to the options, and the index
            // sets the property's position in the returned array.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            // With JsonPropertyName null, the JSON name comes from PropertyName, subject to any
            // naming policy in the options.
            JsonPropertyInfoValues<string> info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber),
                Converter = null,
                Getter = static (obj) => ((global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber)obj).Value,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber)obj).Value = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = /*Value*/ "Value",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber).GetProperty("Value", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)!
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

            // CaptionId is a uint, so when reading, the default uint converter rejects negative or
            // fractional JSON numbers such as -1 or 2.5.
            JsonPropertyInfoValues<uint> info2 = new JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber),
                Converter = null,
                Getter = static (obj) => ((global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber)obj).CaptionId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber)obj).CaptionId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = /*CaptionId*/ "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null)!
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo<uint>(options, info2);

            JsonPropertyInfoValues<string> info3 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber),
                Converter = null,
                Getter = static (obj) => ((global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber)obj).DefaultCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber)obj).DefaultCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = /*DefaultCaption*/ "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)!
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

            // ModuleType's converter is also resolved from the options, so whether it appears as a
            // number or a name depends on how the options handle that type.
            JsonPropertyInfoValues<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType> info4 = new JsonPropertyInfoValues<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber),
                Converter = null,
                Getter = static (obj) => ((global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber)obj).ModuleType,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber)obj).ModuleType = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = /*ModuleType*/ "ModuleType",
                JsonPropertyName = null,
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PartNumber).GetProperty("ModuleType", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType), global::System.Array.Empty<global::System.Type>(), null)!
            };

            properties[4] = JsonMetadataServices.CreatePropertyInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType>(options, info4);

            return properties;
        }

        /// <summary>
        /// Writes a PartNumber under the same null rule as ParameterSerializeHandler, emitting its
        /// properties in the same order as PartNumberPropInit lists them.
        /// </summary>
        private void PartNumberSerializeHandler(Utf8JsonWriter writer, PartNumber? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // Id and CaptionId are written unquoted because the writer is called directly.
            writer.WriteNumber(PropName_Id, value.Id);
            writer.WriteString(PropName_Value, value.Value);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);

            // ModuleType goes through JsonSerializer with the ModuleType type info, so it gets the
            // same representation as on the metadata path.
            writer.WritePropertyName(PropName_ModuleType);
            JsonSerializer.Serialize(writer, value.ModuleType, ModuleType);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Same cache-on-first-read pattern as PartNumber, with the result stored in _Routine.
        /// </summary>
        public JsonTypeInfo<Routine> Routine => _Routine ??= (JsonTypeInfo<Routine>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.Routine));

        /// <summary>
        /// Builds Routine metadata the same way as Create_PartNumber, with RoutinePropInit
        /// supplying the properties and RoutineSerializeHandler the write path.
        /// </summary>
        private JsonTypeInfo<Routine> Create_Routine(JsonSerializerOptions options)
        {
            // A converter the options hold for Routine takes precedence over the metadata built
            // below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Tea2Plus.Entities.Routine>(options, out JsonTypeInfo<Routine>? jsonTypeInfo))
            {
                JsonObjectInfoValues<Routine> objectInfo = new JsonObjectInfoValues<Routine>
                {
                    ObjectCreator = () => new global::Torronix.ApciPlus.Tea2Plus.Entities.Routine(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = (_) => RoutinePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.Routine).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null)!,
                    SerializeHandler = RoutineSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Routine>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Set in both branches, as in the PartNumber factory.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
