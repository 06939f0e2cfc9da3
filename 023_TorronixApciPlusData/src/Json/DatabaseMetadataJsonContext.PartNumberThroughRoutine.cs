/*
 * Supplies System.Text.Json metadata and direct writers for the Parameter, PartNumber,
 * PhysicalDimension and Routine data types within a serializer context. Each of PartNumber,
 * PhysicalDimension and Routine has a public property that fetches its JsonTypeInfo from Options
 * once and caches it in a backing field. Each also has a Create_ method that builds that info
 * unless the options already carry a runtime custom converter for the type. The property-list
 * methods describe getters and setters for reading JSON, while the SerializeHandler methods write
 * objects straight to a Utf8JsonWriter. Nested values go either through other type infos of this
 * context or through list handlers, and property names come from shared PropName_ fields.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Data;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;
using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Data.Json
{
    internal partial class DatabaseMetadataJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes a Parameter as one JSON object with its properties in a fixed order, so this
        /// order is the order seen in the output. Flag and mode values are handed to
        /// JsonSerializer.Serialize with this context's own type infos, so any converter configured
        /// for those types shapes their output instead of a raw write here.
        /// </summary>
        private void ParameterSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.Parameter? value)
        {
            // A null Parameter becomes a JSON null literal rather than an empty object, and
            // nothing else is written for it.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Every property written between this call and WriteEndObject belongs to this one
            // object; an early return after this point would leave the writer with an unclosed
            // object.
            writer.WriteStartObject();
            writer.WriteString(PropName_ParameterCode, value.ParameterCode);
            // WritePropertyName must be followed by exactly one value, so this call and the
            // Serialize call below it must stay together as a pair.
            writer.WritePropertyName(PropName_PolicyFlags);
            // Using the PolicyFlags type info routes the value through the converter resolved for
            // that type, keeping its JSON form consistent with the rest of the context.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.PolicyFlags, PolicyFlags);
            writer.WritePropertyName(PropName_PresentationFlags);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.PresentationFlags, PresentationFlags);
            writer.WriteString(PropName_Audiences, value.Audiences);
            writer.WriteString(PropName_DataDefinition, value.DataDefinition);
            // CaptionId and DescriptionId are written as plain JSON numbers with no quoting, so
            // readers must accept numeric tokens here.
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteNumber(PropName_DescriptionId, value.DescriptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            writer.WriteString(PropName_DefaultDescription, value.DefaultDescription);
            writer.WriteBoolean(PropName_Controllable, value.Controllable);
            writer.WriteBoolean(PropName_ResetToDefaultSupport, value.ResetToDefaultSupport);
            writer.WritePropertyName(PropName_AccessMode);
            // AccessMode takes the same path as the flag values, with the AccessModeType type info
            // deciding whether it appears as a number or a name.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.AccessMode, AccessModeType);
            writer.WritePropertyName(PropName_DiagnosticObjectGroupIds);
            // The list of group ids is written by ListStringSerializeHandler right after its
            // property name, so that handler must emit exactly one JSON value for the object to
            // stay well formed.
            ListStringSerializeHandler(writer, value.DiagnosticObjectGroupIds);
            writer.WriteString(PropName_MinParameterRef, value.MinParameterRef);
            writer.WriteString(PropName_MaxParameterRef, value.MaxParameterRef);
            writer.WriteString(PropName_SovdCategory, value.SovdCategory);
            writer.WriteBoolean(PropName_LocksAvailable, value.LocksAvailable);
            // Closes the object opened above; the writer then stands after a complete value, ready
            // for the next sibling.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Returns the cached PartNumber metadata, asking Options.GetTypeInfo only while the
        /// backing field is still null and storing the cast result for later calls. The cast
        /// requires the options to yield a typed info for PartNumber; any other result would throw
        /// an invalid cast.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.PartNumber> PartNumber
        {
            get => _PartNumber ?? (_PartNumber = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.PartNumber>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.PartNumber)));
        }

        /// <summary>
        /// Builds PartNumber metadata for the given options. If the options supply a runtime custom
        /// converter, TryGetTypeInfoForRuntimeCustomConverter returns an info built around it and
        /// the object description below is skipped. Otherwise the type is described as an object
        /// made by its parameterless constructor and written by PartNumberSerializeHandler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.PartNumber> Create_PartNumber(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.PartNumber>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.PartNumber> jsonTypeInfo))
            {
                // PropertyMetadataInitializer is a lambda, so PartNumberPropInit runs only when
                // the property list is first needed. The constructor attribute factory looks up
                // the parameterless instance constructor, public or not, so attribute lookups see
                // the same constructor that ObjectCreator calls.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.PartNumber> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.PartNumber(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => PartNumberPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.PartNumber).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                    SerializeHandler = PartNumberSerializeHandler
                };

                // CreateObjectInfo joins the creator, the lazy property list and the fast-path
                // writer into one type info bound to these options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.PartNumber>(options, objectInfo);
                // A null NumberHandling leaves number reading and writing to the setting in the
                // options rather than fixing it for this type.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both branches, so even a converter-based info records this context as the
            // resolver that produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lists PartNumber's five properties in the order Id, Value, CaptionId, DefaultCaption,
        /// ModuleType, which is also the order PartNumberSerializeHandler writes. The array length
        /// must equal the number of infos assigned, or an entry is left null. Each entry has a null
        /// Converter, so the converter for the property's type comes from the options, and a null
        /// JsonPropertyName, so the JSON name is derived from PropertyName by any naming policy in
        /// the options.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] PartNumberPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[5];

            // Id is an int read and written through static lambdas that cast the boxed object back
            // to PartNumber; the setter's value! only quiets nullability checks and does not
            // reject anything.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                // These flags tell the metadata services that the member is a public, non-virtual
                // property with no ignore condition and no JsonInclude, so it takes part in both
                // reading and writing.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.PartNumber),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.PartNumber)obj).Id,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.PartNumber)obj).Id = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.PartNumber).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(int), global::System.Type.EmptyTypes, modifiers: null),
            };

            // CreatePropertyInfo turns the description into a JsonPropertyInfo tied to these
            // options; each index from 0 to 4 is filled exactly once below.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            // Value is a string; a JSON null read into it is stored as null, because the setter
            // does not check it.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.PartNumber),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.PartNumber)obj).Value,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.PartNumber)obj).Value = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Value",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.PartNumber).GetProperty("Value", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

            // CaptionId is a uint, so a JSON number outside 0 to 4294967295, for example -1,
            // cannot be read into it through the options' uint converter.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.PartNumber),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.PartNumber)obj).CaptionId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.PartNumber)obj).CaptionId = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.PartNumber).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(uint), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info2);

            // DefaultCaption is a string described the same way as Value, with only the name and
            // accessors changed.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.PartNumber),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.PartNumber)obj).DefaultCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.PartNumber)obj).DefaultCaption = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.PartNumber).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

            // ModuleType's type comes from the Tea2Plus entities namespace, and its JSON form is
            // set by whatever converter the options resolve for that type.
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.PartNumber),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.PartNumber)obj).ModuleType,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.PartNumber)obj).ModuleType = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ModuleType",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.PartNumber).GetProperty("ModuleType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType), global::System.Type.EmptyTypes, modifiers: null),
            };

            // Fills the last slot, index 4, which matches the array size of 5 allocated above.
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType>(options, info4);

            // The returned array is what the object info uses for property lookup during
            // deserialization.
            return properties;
        }

        /// <summary>
        /// Writes a PartNumber in the same order as the property list, giving null for a null
        /// input. Id and CaptionId go out as numbers, and WriteNumber has an unsigned overload, so
        /// a CaptionId of 4000000000 is written as is. ModuleType goes through its own type info.
        /// </summary>
        private void PartNumberSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.PartNumber? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // PropName_Id and the other PropName_ fields hold property names shared by every type
            // in the context; PropName_CaptionId, for example, also serves Parameter and
            // PhysicalDimension, so editing one name changes all of their outputs.
            writer.WriteNumber(PropName_Id, value.Id);
            writer.WriteString(PropName_Value, value.Value);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            writer.WritePropertyName(PropName_ModuleType);
            // Serializing through the ModuleType type info applies that type's converter, so the
            // value may appear as a number or a name depending on the options.
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.ModuleType, ModuleType);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Returns the cached PhysicalDimension metadata, resolving it from Options on first access
        /// in the same way as the PartNumber property.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.PhysicalDimension> PhysicalDimension
        {
            get => _PhysicalDimension ?? (_PhysicalDimension = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.PhysicalDimension>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.PhysicalDimension)));
        }

        /// <summary>
        /// Same build pattern as Create_PartNumber, this time for PhysicalDimension: a converter
        /// from the options wins, and otherwise the object is created by its parameterless
        /// constructor and written by PhysicalDimensionSerializeHandler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.PhysicalDimension> Create_PhysicalDimension(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.PhysicalDimension>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.PhysicalDimension> jsonTypeInfo))
            {
                // The properties are again described lazily through PhysicalDimensionPropInit, so
                // no property metadata is built until the serializer asks for it.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.PhysicalDimension> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.PhysicalDimension(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => PhysicalDimensionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.PhysicalDimension).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                    SerializeHandler = PhysicalDimensionSerializeHandler
                };

                // Combines the object description with the options into the final type info.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.PhysicalDimension>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks this context as the origin whether or not a custom converter was found.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lists four properties in the order GlobalId, CaptionId, DefaultCaption, Units, matching
        /// the order of PhysicalDimensionSerializeHandler; the array length of 4 must track any
        /// added or removed entry.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] PhysicalDimensionPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

            // GlobalId is a string property with default naming and the converter from the
            // options.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.PhysicalDimension),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.PhysicalDimension)obj).GlobalId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.PhysicalDimension)obj).GlobalId = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GlobalId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.PhysicalDimension).GetProperty("GlobalId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

            // CaptionId here is a uint, just as on PartNumber, and has the same range when read.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.PhysicalDimension),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.PhysicalDimension)obj).CaptionId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.PhysicalDimension)obj).CaptionId = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.PhysicalDimension).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(uint), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info1);

            // DefaultCaption mirrors the PartNumber property of the same name.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.PhysicalDimension),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.PhysicalDimension)obj).DefaultCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.PhysicalDimension)obj).DefaultCaption = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.PhysicalDimension).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            // Units is a List of Unit, so reading it relies on the options resolving metadata for
            // both the list and Unit; the setter replaces the whole list rather than adding to an
            // existing one.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Unit>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.PhysicalDimension),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.PhysicalDimension)obj).Units,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.PhysicalDimension)obj).Units = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Units",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.PhysicalDimension).GetProperty("Units", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Unit>), global::System.Type.EmptyTypes, modifiers: null),
            };

            // Index 3 is the last of the four slots allocated above.
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Unit>>(options, info3);

            return properties;
        }

        /// <summary>
        /// Writes a PhysicalDimension as one JSON object, or a JSON null when the input is null,
        /// emitting scalar properties directly and delegating the unit list to
        /// ListUnitSerializeHandler.
        /// </summary>
        private void PhysicalDimensionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.PhysicalDimension? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_GlobalId, value.GlobalId);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            writer.WritePropertyName(PropName_Units);
            // ListUnitSerializeHandler writes the Units value after its property name and must
            // produce exactly one JSON value to keep the object valid.
            ListUnitSerializeHandler(writer, value.Units);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Returns the cached Routine metadata, taken from Options.GetTypeInfo on first access and
        /// cast to the typed info.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Routine> Routine
        {
            get => _Routine ?? (_Routine = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Routine>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.Routine)));
        }

        /// <summary>
        /// Builds Routine metadata with the same fallback order as the other Create_ methods: a
        /// runtime custom converter in the options first, then an object description using the
        /// parameterless constructor, RoutinePropInit and RoutineSerializeHandler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Routine> Create_Routine(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When this returns true, jsonTypeInfo already holds the converter-based info and the
            // object description is never built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.Routine>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Routine> jsonTypeInfo))
            {
                // RoutinePropInit is wrapped in a lambda, so it runs only when Routine's property
                // list is first needed.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.Routine> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.Routine(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => RoutinePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Routine).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                    SerializeHandler = RoutineSerializeHandler
                };

                // CreateObjectInfo ties the Routine description to the given options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.Routine>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Records this context as the resolver on whichever info was produced before it is
            // returned.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
