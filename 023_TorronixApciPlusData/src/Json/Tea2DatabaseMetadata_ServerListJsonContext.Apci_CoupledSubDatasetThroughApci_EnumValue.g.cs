#pragma warning disable CS0162, CS0219, CS1591, CS8073, CS8603, CS8604, CS8619, CS8620, CS8714, CS8762, SYSLIB1104
namespace Torronix.ApciPlus.Data.Json
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;
    using global::System.Threading;
    using global::Torronix.ApciPlus.Data.ApciWrapper;
    using SJsonWriter = global::System.Text.Json.Utf8JsonWriter;
    using StringBuilder = global::System.Text.StringBuilder;

    internal partial class Tea2DatabaseMetadata_ServerListJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset> Create_Apci_CoupledSubDataset(JsonSerializerOptions options)
        {
            if (TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>? jsonTypeInfo))
            {
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }

            var objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>
            {
                ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => Apci_CoupledSubDatasetPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                SerializeHandler = Apci_CoupledSubDatasetSerializeHandler
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] Apci_CoupledSubDatasetPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[2];

            var info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset)obj).ParameterId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset)obj).ParameterId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ParameterId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset).GetProperty("ParameterId", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset)obj).CoupledSubDSPartNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset)obj).CoupledSubDSPartNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CoupledSubDSPartNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset).GetProperty("CoupledSubDSPartNumber", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            return properties;
        }

        private void Apci_CoupledSubDatasetSerializeHandler(SJsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteNumber(PropName_ParameterId, value.ParameterId);
            writer.WriteNumber(PropName_CoupledSubDSPartNumber, value.CoupledSubDSPartNumber);

            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword> Apci_EEPROMPassword
        {
            get => _Apci_EEPROMPassword ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword));
        }

        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword> Create_Apci_EEPROMPassword(JsonSerializerOptions options)
        {
            if (TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>? jsonTypeInfo))
            {
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }

            var objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>
            {
                ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => Apci_EEPROMPasswordPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                SerializeHandler = Apci_EEPROMPasswordSerializeHandler
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] Apci_EEPROMPasswordPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[7];

            var info0 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).PartNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).PartNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PartNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("PartNumber", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).AreaNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).AreaNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AreaNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("AreaNumber", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).PWReadHighByte,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).PWReadHighByte = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PWReadHighByte",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("PWReadHighByte", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            var info3 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).PWReadLowByte,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).PWReadLowByte = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PWReadLowByte",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("PWReadLowByte", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            var info4 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).PWReadWriteHighByte,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).PWReadWriteHighByte = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PWReadWriteHighByte",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("PWReadWriteHighByte", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

            var info5 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).PWReadWriteLowByte,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).PWReadWriteLowByte = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PWReadWriteLowByte",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("PWReadWriteLowByte", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);

            var info6 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).ChecksumAddress,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword)obj).ChecksumAddress = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ChecksumAddress",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("ChecksumAddress", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);

            return properties;
        }

        private void Apci_EEPROMPasswordSerializeHandler(SJsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_PartNumber, value.PartNumber);
            writer.WriteNumber(PropName_AreaNumber, value.AreaNumber);
            writer.WriteNumber(PropName_PWReadHighByte, value.PWReadHighByte);
            writer.WriteNumber(PropName_PWReadLowByte, value.PWReadLowByte);
            writer.WriteNumber(PropName_PWReadWriteHighByte, value.PWReadWriteHighByte);
            writer.WriteNumber(PropName_PWReadWriteLowByte, value.PWReadWriteLowByte);
            writer.WriteNumber(PropName_ChecksumAddress, value.ChecksumAddress);

            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue> Apci_EnumValue
        {
            get => _Apci_EnumValue ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue));
        }

        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue> Create_Apci_EnumValue(JsonSerializerOptions options)
        {
            if (TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>? jsonTypeInfo))
            {
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }

            var objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>
            {
                ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => Apci_EnumValuePropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                SerializeHandler = Apci_EnumValueSerializeHandler
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
            jsonTypeInfo.NumberHandling = null;
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore CS0162, CS0219, CS1591, CS8073, CS8603, CS8604, CS8619, CS8620, CS8714, CS8762, SYSLIB1104
