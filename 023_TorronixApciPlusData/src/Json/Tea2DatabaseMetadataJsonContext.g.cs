namespace Torronix.ApciPlus.Data.Json
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "10.0.14.23019")]
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute( UseStringEnumConverter = true)]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::System.DayOfWeek))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::System.DateTimeKind))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata))]
    internal partial class Tea2DatabaseMetadataJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> _Boolean;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> _Byte;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> _Double;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> _Single;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>> _DictionaryStringApci_ParameterCode;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>> _DictionaryStringApci_PartNumber;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>> _ListApci_CoupledSubDataset;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>> _ListApci_EEPROMPassword;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>> _ListApci_EnumValue;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>> _ListApci_FilterGroup;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>> _ListApci_FlashPassword;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>> _ListApci_Language;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>> _ListApci_MeasurementLocale;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>> _ListApci_MeasurementLocaleUnit;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>> _ListApci_Mid;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>> _ListApci_MIDCaption;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>> _ListApci_ParameterCode;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>> _ListApci_ParameterGroup;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>> _ListApci_PartNumber;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>> _ListApci_PID;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID>> _ListApci_PPID;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid>> _ListApci_ProductGroupMid;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>> _ListApci_ProductGroupMidParameter;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>> _ListApci_Quantity;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>> _ListApci_RamPassword;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit>> _ListApci_Unit;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>> _ListApci_UnitTo;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime> _DateTime;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTimeKind> _DateTimeKind;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DayOfWeek> _DayOfWeek;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset> _Apci_CoupledSubDataset;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword> _Apci_EEPROMPassword;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue> _Apci_EnumValue;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup> _Apci_FilterGroup;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword> _Apci_FlashPassword;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language> _Apci_Language;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale> _Apci_MeasurementLocale;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit> _Apci_MeasurementLocaleUnit;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid> _Apci_Mid;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption> _Apci_MIDCaption;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode> _Apci_ParameterCode;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup> _Apci_ParameterGroup;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber> _Apci_PartNumber;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID> _Apci_PID;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID> _Apci_PPID;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid> _Apci_ProductGroupMid;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter> _Apci_ProductGroupMidParameter;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity> _Apci_Quantity;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword> _Apci_RamPassword;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit> _Apci_Unit;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo> _Apci_UnitTo;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata> _Tea2DatabaseMetadata;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int> _Int32;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<short> _Int16;
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string> _String;

        private const global::System.Reflection.BindingFlags InstanceMemberBindingFlags =
            global::System.Reflection.BindingFlags.Instance |
            global::System.Reflection.BindingFlags.Public |
            global::System.Reflection.BindingFlags.NonPublic;

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
#pragma warning disable CS0618 // JsonSerializerContext.Options is obsolete, but referenced for backward compatibility
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> Boolean => _Boolean ?? (_Boolean = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool>)Options.GetTypeInfo(typeof(bool)));
#pragma warning restore CS0618

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> Create_Boolean(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<bool>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.BooleanConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
#pragma warning disable CS0618 // JsonSerializerContext.Options is obsolete, but referenced for backward compatibility
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> Byte => _Byte ?? (_Byte = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte>)Options.GetTypeInfo(typeof(byte)));
#pragma warning restore CS0618

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> Create_Byte(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<byte>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<byte>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.ByteConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
#pragma warning disable CS0618 // JsonSerializerContext.Options is obsolete, but referenced for backward compatibility
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> Double => _Double ?? (_Double = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double>)Options.GetTypeInfo(typeof(double)));
#pragma warning restore CS0618

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> Create_Double(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<double>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<double>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.DoubleConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
#pragma warning disable CS0618 // JsonSerializerContext.Options is obsolete, but referenced for backward compatibility
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> Single => _Single ?? (_Single = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float>)Options.GetTypeInfo(typeof(float)));
#pragma warning restore CS0618

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> Create_Single(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<float>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<float> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<float>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.SingleConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
#pragma warning disable CS0618 // JsonSerializerContext.Options is obsolete, but referenced for backward compatibility
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>> DictionaryStringApci_ParameterCode => _DictionaryStringApci_ParameterCode ?? (_DictionaryStringApci_ParameterCode = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>)));
#pragma warning restore CS0618

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>> Create_DictionaryStringApci_ParameterCode(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>(),
                    SerializeHandler = DictionaryStringApci_ParameterCodeSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>, string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;

            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void DictionaryStringApci_ParameterCodeSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            foreach (global::System.Collections.Generic.KeyValuePair<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode> entry in value)
            {
                writer.WritePropertyName(entry.Key);
                Apci_ParameterCodeSerializeHandler(writer, entry.Value);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
#pragma warning disable CS0618 // JsonSerializerContext.Options is obsolete, but referenced for backward compatibility
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>> DictionaryStringApci_PartNumber => _DictionaryStringApci_PartNumber ?? (_DictionaryStringApci_PartNumber = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>)));
#pragma warning restore CS0618

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>> Create_DictionaryStringApci_PartNumber(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>(),
                    SerializeHandler = DictionaryStringApci_PartNumberSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateDictionaryInfo<global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>, string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;

            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void DictionaryStringApci_PartNumberSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.Dictionary<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            foreach (global::System.Collections.Generic.KeyValuePair<string, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber> entry in value)
            {
                writer.WritePropertyName(entry.Key);
                Apci_PartNumberSerializeHandler(writer, entry.Value);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
#pragma warning disable CS0618 // JsonSerializerContext.Options is obsolete, but referenced for backward compatibility
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>> ListApci_CoupledSubDataset => _ListApci_CoupledSubDataset ?? (_ListApci_CoupledSubDataset = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>)));
#pragma warning restore CS0618

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>> Create_ListApci_CoupledSubDataset(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>(),
                    SerializeHandler = ListApci_CoupledSubDatasetSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;

            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListApci_CoupledSubDatasetSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>? value)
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
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
#pragma warning disable CS0618 // JsonSerializerContext.Options is obsolete, but referenced for backward compatibility
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>> ListApci_EEPROMPassword => _ListApci_EEPROMPassword ?? (_ListApci_EEPROMPassword = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>)));
#pragma warning restore CS0618

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>> Create_ListApci_EEPROMPassword(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>(),
                    SerializeHandler = ListApci_EEPROMPasswordSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;

            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private void ListApci_EEPROMPasswordSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>? value)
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
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
#pragma warning disable CS0618 // JsonSerializerContext.Options is obsolete, but referenced for backward compatibility
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>> ListApci_EnumValue => _ListApci_EnumValue ?? (_ListApci_EnumValue = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>)));
#pragma warning restore CS0618
    }
}
