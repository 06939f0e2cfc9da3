#nullable disable annotations // Disable Nullability for entire file
#pragma warning disable CS8669 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context. Auto-generated code requires an explicit '#nullable' directive in source.
#pragma warning disable CA1507 // use nameof operator in place of string literals associated with it

namespace Torronix.ApciPlus.Data.Json
{
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;

    internal partial class Tea2DatabaseMetadataJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>> Create_ListApci_UnitTo(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>(),
                    SerializeHandler = ListApci_UnitToSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListApci_UnitToSerializeHandler(Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo> value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                Apci_UnitToSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        public JsonTypeInfo<global::System.DateTime> DateTime
        {
            get => _DateTime ??= (JsonTypeInfo<global::System.DateTime>)Options.GetTypeInfo(typeof(global::System.DateTime));
        }

        private JsonTypeInfo<global::System.DateTime> Create_DateTime(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.DateTime>(options, out JsonTypeInfo<global::System.DateTime> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::System.DateTime>(options, JsonMetadataServices.DateTimeConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<global::System.DateTimeKind> DateTimeKind
        {
            get => _DateTimeKind ??= (JsonTypeInfo<global::System.DateTimeKind>)Options.GetTypeInfo(typeof(global::System.DateTimeKind));
        }

        private JsonTypeInfo<global::System.DateTimeKind> Create_DateTimeKind(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.DateTimeKind>(options, out JsonTypeInfo<global::System.DateTimeKind> jsonTypeInfo))
            {
                JsonConverter converter = ExpandConverter(typeof(global::System.DateTimeKind), new JsonStringEnumConverter<global::System.DateTimeKind>(), options);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::System.DateTimeKind>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<global::System.DayOfWeek> DayOfWeek
        {
            get => _DayOfWeek ??= (JsonTypeInfo<global::System.DayOfWeek>)Options.GetTypeInfo(typeof(global::System.DayOfWeek));
        }

        private JsonTypeInfo<global::System.DayOfWeek> Create_DayOfWeek(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.DayOfWeek>(options, out JsonTypeInfo<global::System.DayOfWeek> jsonTypeInfo))
            {
                JsonConverter converter = ExpandConverter(typeof(global::System.DayOfWeek), new JsonStringEnumConverter<global::System.DayOfWeek>(), options);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::System.DayOfWeek>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset> Apci_CoupledSubDataset
        {
            get => _Apci_CoupledSubDataset ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset));
        }

        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset> Create_Apci_CoupledSubDataset(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset> objectInfo = new()
                {
                    ObjectCreator = () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset(),
                    PropertyMetadataInitializer = _ => Apci_CoupledSubDatasetPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_CoupledSubDatasetSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] Apci_CoupledSubDatasetPropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[2];

            JsonPropertyInfoValues<int> info0 = new()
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
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset).GetProperty("ParameterId", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            JsonPropertyInfoValues<byte> info1 = new()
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
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset).GetProperty("CoupledSubDSPartNumber", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
            return properties;
        }

        private void Apci_CoupledSubDatasetSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteNumber(PropName_ParameterId, value.ParameterId);
            writer.WriteNumber(PropName_CoupledSubDSPartNumber, (int)value.CoupledSubDSPartNumber);

            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword> Apci_EEPROMPassword
        {
            get => _Apci_EEPROMPassword ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword));
        }

        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword> Create_Apci_EEPROMPassword(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword> objectInfo = new()
                {
                    ObjectCreator = () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword(),
                    PropertyMetadataInitializer = _ => Apci_EEPROMPasswordPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_EEPROMPasswordSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] Apci_EEPROMPasswordPropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[7];

            JsonPropertyInfoValues<string> info0 = new()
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
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("PartNumber", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            JsonPropertyInfoValues<byte> info1 = new()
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
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("AreaNumber", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            JsonPropertyInfoValues<byte> info2 = new()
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
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("PWReadHighByte", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            JsonPropertyInfoValues<byte> info3 = new()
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
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("PWReadLowByte", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            JsonPropertyInfoValues<byte> info4 = new()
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
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("PWReadWriteHighByte", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

            JsonPropertyInfoValues<byte> info5 = new()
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
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("PWReadWriteLowByte", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);

            JsonPropertyInfoValues<int> info6 = new()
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
                AttributeProviderFactory = () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword).GetProperty("ChecksumAddress", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);
            return properties;
        }
    }
}
#pragma warning restore CA1507 // use nameof operator in place of string literals associated with it
#pragma warning restore CS8669 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context. Auto-generated code requires an explicit '#nullable' directive in source.
#nullable restore
