/*
 * Supplies System.Text.Json metadata and direct write routines for four wrapper types:
 * Apci_ParameterCode, Apci_ParameterGroup, Apci_PartNumber and Apci_PID. Each public type-info
 * property caches what Options.GetTypeInfo returns for its type. Each Create_ method either takes
 * a converter-backed info from TryGetTypeInfoForRuntimeCustomConverter or builds object metadata.
 * That metadata ties together a parameterless creator, a deferred property initializer and a
 * SerializeHandler. The handlers write a fixed JSON object straight to a Utf8JsonWriter using the
 * shared PropName_ names, so property order in the output is the order of their calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json
{
    internal partial class Tea2DatabaseMetadataJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes one Apci_ParameterCode as a flat JSON object of 24 members without consulting
        /// per-property metadata. Adding, renaming or reordering a property on the type needs a
        /// matching change here, or this path will drift from the metadata path.
        /// </summary>
        private void Apci_ParameterCodeSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode? value)
        {
            // A null reference becomes a JSON null literal rather than an empty object, and
            // nothing else is written for it.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // String members go out through WriteString and numeric ones through WriteNumber, so a
            // value keeps its JSON kind whichever property name it sits under.
            writer.WriteString(PropName_ParameterCode, value.ParameterCode);
            // Several members are cast to int before writing, so each is emitted as its plain
            // integer value. For example, a Level holding 3 is written as 3.
            writer.WriteNumber(PropName_Level, (int)value.Level);
            writer.WriteNumber(PropName_Mask, value.Mask);
            writer.WriteNumber(PropName_NumberOfDecimals, (int)value.NumberOfDecimals);
            writer.WriteNumber(PropName_Invert, (int)value.Invert);
            writer.WriteNumber(PropName_EnumCode, value.EnumCode);
            writer.WriteNumber(PropName_QuantityCode, (int)value.QuantityCode);
            writer.WriteNumber(PropName_UnitCode, (int)value.UnitCode);
            writer.WriteNumber(PropName_PreOffset, value.PreOffset);
            writer.WriteNumber(PropName_Resolution, value.Resolution);
            writer.WriteNumber(PropName_Offset, value.Offset);
            writer.WriteNumber(PropName_Min, value.Min);
            writer.WriteNumber(PropName_Max, value.Max);
            // MinParameterCode and MaxParameterCode are written as strings, while Min and Max
            // above are written as numbers, so a reader sees both the limit values and the codes
            // they refer to.
            writer.WriteString(PropName_MinParameterCode, value.MinParameterCode);
            writer.WriteString(PropName_MaxParameterCode, value.MaxParameterCode);
            writer.WriteNumber(PropName_Format, (int)value.Format);
            writer.WriteNumber(PropName_DataSize, (int)value.DataSize);
            writer.WriteNumber(PropName_EditLevel, (int)value.EditLevel);
            writer.WriteNumber(PropName_Signed, (int)value.Signed);
            writer.WriteString(PropName_XAxisParameterCode, value.XAxisParameterCode);
            writer.WriteString(PropName_YAxisParameterCode, value.YAxisParameterCode);
            writer.WriteNumber(PropName_XAxisNumberOfData, (int)value.XAxisNumberOfData);
            writer.WriteNumber(PropName_YAxisNumberOfData, (int)value.YAxisNumberOfData);
            // Checksum is the final member, so it closes the object just before WriteEndObject.
            writer.WriteNumber(PropName_Checksum, value.Checksum);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Lazily resolved metadata for Apci_ParameterGroup, for use with JsonSerializer overloads
        /// that take a JsonTypeInfo.
        /// </summary>
        public JsonTypeInfo<Apci_ParameterGroup> Apci_ParameterGroup
        {
            // The first read asks Options for the info and stores it in the backing field, and
            // later reads return the stored instance. Two threads reading at once may both resolve
            // it, and the last assignment is the one kept.
            get => _Apci_ParameterGroup ?? (_Apci_ParameterGroup = (JsonTypeInfo<Apci_ParameterGroup>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup)));
        }

        /// <summary>
        /// Builds the Apci_ParameterGroup metadata for the given options; the result always has
        /// OriginatingResolver set to this context.
        /// </summary>
        private JsonTypeInfo<Apci_ParameterGroup> Create_Apci_ParameterGroup(JsonSerializerOptions options)
        {
            // When this returns true, the converter-backed info it yields is used as is, and the
            // object metadata below is skipped entirely.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup> jsonTypeInfo))
            {
                // ObjectCreator uses the parameterless constructor, so deserialization fills
                // properties through their setters. PropertyMetadataInitializer defers
                // Apci_ParameterGroupPropInit until the property list is first needed.
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_ParameterGroupPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_ParameterGroupSerializeHandler
                };

                // CreateObjectInfo combines the options with the creator, the property initializer
                // and the fast SerializeHandler.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // Null leaves number handling at the type level unset.
                jsonTypeInfo.NumberHandling = null;
            }

            // Stamped on both branches, so the returned info records this context as its source
            // whichever path produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes the two Apci_ParameterGroup properties in declaration order: ParameterCode at
        /// index 0 and GroupCode at index 1.
        /// </summary>
        private static JsonPropertyInfo[] Apci_ParameterGroupPropInit(JsonSerializerOptions options)
        {
            // The array length must equal the number of infos created below. An extra property
            // needs both a larger size and a new index.
            var properties = new JsonPropertyInfo[2];

            // The getter and setter cast the boxed object to Apci_ParameterGroup, so they are only
            // valid for instances of that type. AttributeProviderFactory looks the property up by
            // name and string return type only when its attributes are requested.
            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup)obj).ParameterCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup)obj).ParameterCode = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ParameterCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup).GetProperty("ParameterCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(string), Array.Empty<System.Type>(), modifiers: null)
            };

            // CreatePropertyInfo binds these values to the options; the array slot fixes the
            // property's position in the list.
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            // GroupCode is typed as int, and the reflection lookup in AttributeProviderFactory
            // must use the same int return type to find the property.
            var info1 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup)obj).GroupCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup)obj).GroupCode = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GroupCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup).GetProperty("GroupCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(int), Array.Empty<System.Type>(), modifiers: null)
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            return properties;
        }

        /// <summary>
        /// Writes Apci_ParameterGroup as two members, ParameterCode then GroupCode, in the same
        /// order as Apci_ParameterGroupPropInit lists them.
        /// </summary>
        private void Apci_ParameterGroupSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // The PropName_ values are shared with the other handlers, so the same JSON name is
            // used for ParameterCode in every object that carries it.
            writer.WriteString(PropName_ParameterCode, value.ParameterCode);
            writer.WriteNumber(PropName_GroupCode, value.GroupCode);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Lazily resolved metadata for Apci_PartNumber, cached the same way as the
        /// Apci_ParameterGroup property.
        /// </summary>
        public JsonTypeInfo<Apci_PartNumber> Apci_PartNumber
        {
            get => _Apci_PartNumber ?? (_Apci_PartNumber = (JsonTypeInfo<Apci_PartNumber>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)));
        }

        /// <summary>
        /// Follows the same steps as Create_Apci_ParameterGroup, but with the Apci_PartNumber
        /// creator, property initializer and handler.
        /// </summary>
        private JsonTypeInfo<Apci_PartNumber> Create_Apci_PartNumber(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_PartNumberPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_PartNumberSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes three Apci_PartNumber properties: PartNumber as string, Type as byte and
        /// CaptionId as int, at indexes 0 to 2.
        /// </summary>
        private static JsonPropertyInfo[] Apci_PartNumberPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[3];

            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)obj).PartNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)obj).PartNumber = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PartNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber).GetProperty("PartNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(string), Array.Empty<System.Type>(), modifiers: null)
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            // Type is described as byte here, so on read the default byte handling applies and a
            // JSON number outside 0 to 255 cannot be stored.
            var info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)obj).Type,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)obj).Type = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Type",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber).GetProperty("Type", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(byte), Array.Empty<System.Type>(), modifiers: null)
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            // CaptionId is the last entry and fills index 2 of the three-slot array.
            var info2 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)obj).CaptionId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)obj).CaptionId = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, returnType: typeof(int), Array.Empty<System.Type>(), modifiers: null)
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes Apci_PartNumber as PartNumber, Type and CaptionId, or a JSON null when the
        /// reference is null.
        /// </summary>
        private void Apci_PartNumberSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteString(PropName_PartNumber, value.PartNumber);
            // The byte Type is widened to int for WriteNumber, so a value of 7 is written as the
            // number 7 and not as a string.
            writer.WriteNumber(PropName_Type, (int)value.Type);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Lazily resolved metadata for Apci_PID, cached in its backing field after the first read.
        /// </summary>
        public JsonTypeInfo<Apci_PID> Apci_PID
        {
            get => _Apci_PID ?? (_Apci_PID = (JsonTypeInfo<Apci_PID>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID)));
        }

        /// <summary>
        /// Builds the Apci_PID metadata in the same way as the other Create_ methods. It relies on
        /// Apci_PIDPropInit for the property list and on Apci_PIDSerializeHandler for direct
        /// writing.
        /// </summary>
        private JsonTypeInfo<Apci_PID> Create_Apci_PID(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID> jsonTypeInfo))
            {
                // The parameterless constructor is the only creator, and
                // ObjectWithParameterizedConstructorCreator stays null, so no constructor
                // parameters are matched against JSON members.
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_PIDPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_PIDSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // As in the other Create_ methods, the resolver is recorded before the info is
            // returned to the caller.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
