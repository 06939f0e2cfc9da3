#nullable enable

namespace Torronix.ApciPlus.Data.Json
{
    using global::System;
    using global::System.Buffers;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Collections.Immutable;
    using global::System.Collections.ObjectModel;
    using global::System.ComponentModel;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Globalization;
    using global::System.Linq;
    using global::System.Reflection;
    using global::System.Runtime.CompilerServices;
    using global::System.Security.Cryptography.X509Certificates;
    using global::System.Text;
    using global::System.Text.Encodings.Web;
    using global::System.Text.Json;
    using global::System.Text.Json.Nodes;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Converters;
    using global::System.Text.Json.Serialization.Metadata;
    using global::Torronix.ApciPlus.Architecture.Entities;
    using global::Torronix.ApciPlus.Tea2Plus.Entities;

    internal partial class DatabaseMetadataJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.GenericItemStorage> Create_GenericItemStorage(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.GenericItemStorage>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.GenericItemStorage> jsonTypeInfo))
            {
            global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.GenericItemStorage> objectInfo = new()
            {
            ObjectCreator = static () => new global::Torronix.ApciPlus.Data.GenericItemStorage(),
            ObjectWithParameterizedConstructorCreator = null,
            PropertyMetadataInitializer = _ => GenericItemStoragePropInit(options),
            ConstructorParameterMetadataInitializer = null,
            ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.GenericItemStorage).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, global::System.Type.DefaultBinder, global::System.Array.Empty<global::System.Type>(), null),
            SerializeHandler = GenericItemStorageSerializeHandler
            };

        jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.GenericItemStorage>(options, objectInfo);
        jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] GenericItemStoragePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];
                var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.GenericItemStorage),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.GenericItemStorage)obj).Id,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.GenericItemStorage)obj).Id = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Id",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.GenericItemStorage).GetProperty("Id", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null)
                };
                properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info0);
                var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.GenericItemStorage),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.GenericItemStorage)obj).CaptionId,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.GenericItemStorage)obj).CaptionId = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "CaptionId",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.GenericItemStorage).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null)
                };
                properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info1);
                var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.GenericItemStorage),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.GenericItemStorage)obj).DefaultCaption,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.GenericItemStorage)obj).DefaultCaption = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "DefaultCaption",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.GenericItemStorage).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
                };
                properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);
            return properties;
        }

        private void GenericItemStorageSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.GenericItemStorage? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
        
            writer.WriteStartObject();
            writer.WriteNumber(PropName_Id, value.Id);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            writer.WriteEndObject();
        }

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Hardware> Hardware
        {
            get => _Hardware ?? (_Hardware = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Hardware>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.Hardware)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Hardware> Create_Hardware(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.Hardware>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Hardware> jsonTypeInfo))
            {
            global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.Hardware> objectInfo = new()
            {
            ObjectCreator = static () => new global::Torronix.ApciPlus.Data.Hardware(),
            ObjectWithParameterizedConstructorCreator = null,
            PropertyMetadataInitializer = _ => HardwarePropInit(options),
            ConstructorParameterMetadataInitializer = null,
            ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Hardware).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, global::System.Type.DefaultBinder, global::System.Array.Empty<global::System.Type>(), null),
            SerializeHandler = HardwareSerializeHandler
            };

        jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.Hardware>(options, objectInfo);
        jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] HardwarePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[8];
                var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.Hardware),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.Hardware)obj).PartNumberFk,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Hardware)obj).PartNumberFk = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "PartNumberFk",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Hardware).GetProperty("PartNumberFk", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null)
                };
                properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info0);
                var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.Hardware),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.Hardware)obj).PartNumberValue,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Hardware)obj).PartNumberValue = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "PartNumberValue",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Hardware).GetProperty("PartNumberValue", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
                };
                properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
                var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.Hardware),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.Hardware)obj).MaximumKeyOffOnResetTime,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Hardware)obj).MaximumKeyOffOnResetTime = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "MaximumKeyOffOnResetTime",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Hardware).GetProperty("MaximumKeyOffOnResetTime", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null)
                };
                properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info2);
                var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<uint>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.Hardware),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.Hardware)obj).MaximumHardResetTime,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Hardware)obj).MaximumHardResetTime = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "MaximumHardResetTime",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Hardware).GetProperty("MaximumHardResetTime", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null)
                };
                properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<uint>(options, info3);
                var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.Hardware),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.Hardware)obj).DoipEnabled,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Hardware)obj).DoipEnabled = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "DoipEnabled",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Hardware).GetProperty("DoipEnabled", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null)
                };
                properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info4);
                var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.Hardware),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.Hardware)obj).VapVersion,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Hardware)obj).VapVersion = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "VapVersion",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Hardware).GetProperty("VapVersion", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
                };
                properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info5);
                var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Torronix.ApciPlus.Tea2Plus.Entities.KeyTypeAlgorithm>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.Hardware),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.Hardware)obj).KeyTypeAlgorithm,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Hardware)obj).KeyTypeAlgorithm = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "KeyTypeAlgorithm",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Hardware).GetProperty("KeyTypeAlgorithm", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.KeyTypeAlgorithm), global::System.Array.Empty<global::System.Type>(), null)
                };
                properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.KeyTypeAlgorithm>(options, info6);
                var info7 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Torronix.ApciPlus.Tea2Plus.Entities.HashAlgorithm>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.Hardware),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.Hardware)obj).HashAlgorithm,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Hardware)obj).HashAlgorithm = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "HashAlgorithm",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Hardware).GetProperty("HashAlgorithm", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.HashAlgorithm), global::System.Array.Empty<global::System.Type>(), null)
                };
                properties[7] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.HashAlgorithm>(options, info7);
            return properties;
        }

        private void HardwareSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.Hardware? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
        
            writer.WriteStartObject();
            writer.WriteNumber(PropName_PartNumberFk, value.PartNumberFk);
            writer.WriteString(PropName_PartNumberValue, value.PartNumberValue);
            writer.WriteNumber(PropName_MaximumKeyOffOnResetTime, value.MaximumKeyOffOnResetTime);
            writer.WriteNumber(PropName_MaximumHardResetTime, value.MaximumHardResetTime);
            writer.WriteBoolean(PropName_DoipEnabled, value.DoipEnabled);
            writer.WriteString(PropName_VapVersion, value.VapVersion);
            writer.WritePropertyName(PropName_KeyTypeAlgorithm);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.KeyTypeAlgorithm, this.KeyTypeAlgorithm);
            writer.WritePropertyName(PropName_HashAlgorithm);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.HashAlgorithm, this.HashAlgorithm);
            writer.WriteEndObject();
        }

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.HashAlgorithm> HashAlgorithm
        {
            get => _HashAlgorithm ?? (_HashAlgorithm = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.HashAlgorithm>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.HashAlgorithm)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.HashAlgorithm> Create_HashAlgorithm(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Tea2Plus.Entities.HashAlgorithm>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.HashAlgorithm> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.JsonConverter converter = ExpandConverter(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.HashAlgorithm), new global::System.Text.Json.Serialization.JsonStringEnumConverter<global::Torronix.ApciPlus.Tea2Plus.Entities.HashAlgorithm>(), options, true);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.HashAlgorithm>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.KeyTypeAlgorithm> KeyTypeAlgorithm
        {
            get => _KeyTypeAlgorithm ?? (_KeyTypeAlgorithm = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.KeyTypeAlgorithm>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.KeyTypeAlgorithm)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.KeyTypeAlgorithm> Create_KeyTypeAlgorithm(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Tea2Plus.Entities.KeyTypeAlgorithm>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.KeyTypeAlgorithm> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.JsonConverter converter = ExpandConverter(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.KeyTypeAlgorithm), new global::System.Text.Json.Serialization.JsonStringEnumConverter<global::Torronix.ApciPlus.Tea2Plus.Entities.KeyTypeAlgorithm>(), options, true);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Torronix.ApciPlus.Tea2Plus.Entities.KeyTypeAlgorithm>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.MeasurementSystem> MeasurementSystem
        {
            get => _MeasurementSystem ?? (_MeasurementSystem = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.MeasurementSystem>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.MeasurementSystem)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.MeasurementSystem> Create_MeasurementSystem(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.MeasurementSystem>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.MeasurementSystem> jsonTypeInfo))
            {
            global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.MeasurementSystem> objectInfo = new()
            {
            ObjectCreator = static () => new global::Torronix.ApciPlus.Data.MeasurementSystem(),
            ObjectWithParameterizedConstructorCreator = null,
            PropertyMetadataInitializer = _ => MeasurementSystemPropInit(options),
            ConstructorParameterMetadataInitializer = null,
            ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.MeasurementSystem).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, global::System.Type.DefaultBinder, global::System.Array.Empty<global::System.Type>(), null),
            SerializeHandler = MeasurementSystemSerializeHandler
            };

        jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.MeasurementSystem>(options, objectInfo);
        jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
