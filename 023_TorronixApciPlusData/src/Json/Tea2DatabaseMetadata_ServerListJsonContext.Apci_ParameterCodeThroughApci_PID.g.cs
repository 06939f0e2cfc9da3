#nullable disable annotations
#nullable enable warnings

namespace Torronix.ApciPlus.Data.Json
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;

    internal partial class Tea2DatabaseMetadata_ServerListJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private void Apci_ParameterCodeSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_ParameterCode, value.ParameterCode);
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
            writer.WriteNumber(PropName_Checksum, value.Checksum);
            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup> Apci_ParameterGroup
        {
            [UnconditionalSuppressMessage("AotAnalysis", "IL3050:DynamicallyAccessedMembers", Justification = "Member is statically referenced in metadata.")]
            get => _Apci_ParameterGroup ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup));
        }

        [UnconditionalSuppressMessage("AotAnalysis", "IL3050:DynamicallyAccessedMembers", Justification = "Member is statically referenced in metadata.")]
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup> Create_Apci_ParameterGroup(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_ParameterGroupPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup).GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_ParameterGroupSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] Apci_ParameterGroupPropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[2];
            JsonPropertyInfoValues<string> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup)obj).ParameterCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup)obj).ParameterCode = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ParameterCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup).GetProperty("ParameterCode", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            JsonPropertyInfoValues<int> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup)obj).GroupCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup)obj).GroupCode = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "GroupCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup).GetProperty("GroupCode", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<int>(options, info1);
            return properties;
        }

        private void Apci_ParameterGroupSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_ParameterCode, value.ParameterCode);
            writer.WriteNumber(PropName_GroupCode, value.GroupCode);
            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber> Apci_PartNumber
        {
            [UnconditionalSuppressMessage("AotAnalysis", "IL3050:DynamicallyAccessedMembers", Justification = "Member is statically referenced in metadata.")]
            get => _Apci_PartNumber ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber));
        }

        [UnconditionalSuppressMessage("AotAnalysis", "IL3050:DynamicallyAccessedMembers", Justification = "Member is statically referenced in metadata.")]
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber> Create_Apci_PartNumber(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_PartNumberPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber).GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_PartNumberSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] Apci_PartNumberPropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[3];
            JsonPropertyInfoValues<string> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)obj).PartNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)obj).PartNumber = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PartNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber).GetProperty("PartNumber", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
            JsonPropertyInfoValues<byte> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)obj).Type,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)obj).Type = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Type",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber).GetProperty("Type", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);
            JsonPropertyInfoValues<int> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)obj).CaptionId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber)obj).CaptionId = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber).GetProperty("CaptionId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<int>(options, info2);
            return properties;
        }

        private void Apci_PartNumberSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_PartNumber, value.PartNumber);
            writer.WriteNumber(PropName_Type, (int)value.Type);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID> Apci_PID
        {
            [UnconditionalSuppressMessage("AotAnalysis", "IL3050:DynamicallyAccessedMembers", Justification = "Member is statically referenced in metadata.")]
            get => _Apci_PID ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID));
        }

        [UnconditionalSuppressMessage("AotAnalysis", "IL3050:DynamicallyAccessedMembers", Justification = "Member is statically referenced in metadata.")]
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID> Create_Apci_PID(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_PIDPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID).GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_PIDSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
