namespace Torronix.ApciPlus.Data.Json
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Reflection;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;
    using global::Torronix.ApciPlus.Data.ApciWrapper;
    using global::Torronix.ApciPlus.Data.Json;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "10.0.14.23019")]
    [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
    [JsonSerializable(typeof(global::System.DayOfWeek))]
    [JsonSerializable(typeof(global::System.DateTimeKind))]
    [JsonSerializable(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata_Server>))]
    internal partial class Tea2DatabaseMetadata_ServerListJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private JsonTypeInfo<bool>? _Boolean;
        private JsonTypeInfo<byte>? _Byte;
        private JsonTypeInfo<double>? _Double;
        private JsonTypeInfo<float>? _Single;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>>? _ListApci_CoupledSubDataset;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>>? _ListApci_EEPROMPassword;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>>? _ListApci_EnumValue;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>>? _ListApci_FilterGroup;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>>? _ListApci_FlashPassword;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>>? _ListApci_Language;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>>? _ListApci_MeasurementLocale;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>>? _ListApci_MeasurementLocaleUnit;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>>? _ListApci_Mid;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>>? _ListApci_MIDCaption;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>>? _ListApci_ParameterCode;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>>? _ListApci_ParameterGroup;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>>? _ListApci_PartNumber;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>>? _ListApci_PID;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID>>? _ListApci_PPID;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid>>? _ListApci_ProductGroupMid;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>>? _ListApci_ProductGroupMidParameter;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>>? _ListApci_Quantity;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>>? _ListApci_RamPassword;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit>>? _ListApci_Unit;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>>? _ListApci_UnitTo;
        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata_Server>>? _ListTea2DatabaseMetadata_Server;
        private JsonTypeInfo<global::System.DateTime>? _DateTime;
        private JsonTypeInfo<global::System.DateTimeKind>? _DateTimeKind;
        private JsonTypeInfo<global::System.DayOfWeek>? _DayOfWeek;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>? _Apci_CoupledSubDataset;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>? _Apci_EEPROMPassword;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>? _Apci_EnumValue;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>? _Apci_FilterGroup;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>? _Apci_FlashPassword;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>? _Apci_Language;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>? _Apci_MeasurementLocale;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>? _Apci_MeasurementLocaleUnit;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>? _Apci_Mid;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>? _Apci_MIDCaption;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>? _Apci_ParameterCode;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>? _Apci_ParameterGroup;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>? _Apci_PartNumber;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>? _Apci_PID;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID>? _Apci_PPID;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid>? _Apci_ProductGroupMid;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>? _Apci_ProductGroupMidParameter;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>? _Apci_Quantity;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>? _Apci_RamPassword;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit>? _Apci_Unit;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>? _Apci_UnitTo;
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata_Server>? _Tea2DatabaseMetadata_Server;
        private JsonTypeInfo<int>? _Int32;
        private JsonTypeInfo<short>? _Int16;
        private JsonTypeInfo<string>? _String;

        private const BindingFlags InstanceMemberBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset> Apci_CoupledSubDataset
        {
            get => _Apci_CoupledSubDataset ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset));
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword> Apci_EEPROMPassword
        {
            get => _Apci_EEPROMPassword ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword));
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue> Apci_EnumValue
        {
            get => _Apci_EnumValue ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue));
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup> Apci_FilterGroup
        {
            get => _Apci_FilterGroup ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup));
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword> Apci_FlashPassword
        {
            get => _Apci_FlashPassword ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword));
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<bool> Boolean
        {
            get => _Boolean ??= (JsonTypeInfo<bool>)Options.GetTypeInfo(typeof(bool));
        }

        private JsonTypeInfo<bool> Create_Boolean(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool>(options, out JsonTypeInfo<bool> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<bool>(options, JsonMetadataServices.BooleanConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<byte> Byte
        {
            get => _Byte ??= (JsonTypeInfo<byte>)Options.GetTypeInfo(typeof(byte));
        }

        private JsonTypeInfo<byte> Create_Byte(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<byte>(options, out JsonTypeInfo<byte> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<byte>(options, JsonMetadataServices.ByteConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<double> Double
        {
            get => _Double ??= (JsonTypeInfo<double>)Options.GetTypeInfo(typeof(double));
        }

        private JsonTypeInfo<double> Create_Double(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<double>(options, out JsonTypeInfo<double> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<double>(options, JsonMetadataServices.DoubleConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<float> Single
        {
            get => _Single ??= (JsonTypeInfo<float>)Options.GetTypeInfo(typeof(float));
        }

        private JsonTypeInfo<float> Create_Single(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<float>(options, out JsonTypeInfo<float> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<float>(options, JsonMetadataServices.SingleConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>> ListApci_CoupledSubDataset
        {
            get => _ListApci_CoupledSubDataset ??= (JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>));
        }

        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>> Create_ListApci_CoupledSubDataset(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>(),
                    SerializeHandler = ListApci_CoupledSubDatasetSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListApci_CoupledSubDatasetSerializeHandler(Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                Apci_CoupledSubDatasetSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>> ListApci_EEPROMPassword
        {
            get => _ListApci_EEPROMPassword ??= (JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>));
        }

        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>> Create_ListApci_EEPROMPassword(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>(),
                    SerializeHandler = ListApci_EEPROMPasswordSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListApci_EEPROMPasswordSerializeHandler(Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                Apci_EEPROMPasswordSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>> ListApci_EnumValue
        {
            get => _ListApci_EnumValue ??= (JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>));
        }

        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>> Create_ListApci_EnumValue(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>(),
                    SerializeHandler = ListApci_EnumValueSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListApci_EnumValueSerializeHandler(Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                Apci_EnumValueSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>> ListApci_FilterGroup
        {
            get => _ListApci_FilterGroup ??= (JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>));
        }

        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>> Create_ListApci_FilterGroup(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>(),
                    SerializeHandler = ListApci_FilterGroupSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListApci_FilterGroupSerializeHandler(Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                Apci_FilterGroupSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>> ListApci_FlashPassword
        {
            get => _ListApci_FlashPassword ??= (JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>));
        }

        private JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>> Create_ListApci_FlashPassword(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>>(options, out JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>> jsonTypeInfo))
            {
                JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>(),
                    SerializeHandler = ListApci_FlashPasswordSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListApci_FlashPasswordSerializeHandler(Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();
            for (int i = 0; i < value.Count; i++)
            {
                Apci_FlashPasswordSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }
    }
}
