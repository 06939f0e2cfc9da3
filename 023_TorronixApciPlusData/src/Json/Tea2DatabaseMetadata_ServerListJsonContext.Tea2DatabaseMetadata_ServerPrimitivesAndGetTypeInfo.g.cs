#nullable enable annotations
#nullable disable warnings
#pragma warning disable

namespace Torronix.ApciPlus.Data.Json
{
    using global::System;
    using global::System.Linq;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;
    using global::Torronix.ApciPlus.Data.ApciWrapper;

    internal partial class Tea2DatabaseMetadata_ServerListJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// The source-generated options associated with this context.
        /// </summary>
        protected override global::System.Text.Json.JsonSerializerOptions? GeneratedSerializerOptions { get; } = s_defaultOptions;

        /// <summary>
        /// Creates a new instance of <see cref="global::Torronix.ApciPlus.Data.Json.Tea2DatabaseMetadata_ServerListJsonContext"/>.
        /// </summary>
        public Tea2DatabaseMetadata_ServerListJsonContext() : base(null)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="global::Torronix.ApciPlus.Data.Json.Tea2DatabaseMetadata_ServerListJsonContext"/> using the settings created by the supplied <see cref="global::System.Text.Json.JsonSerializerOptions"/>.
        /// </summary>
        public Tea2DatabaseMetadata_ServerListJsonContext(global::System.Text.Json.JsonSerializerOptions options) : base(options)
        {
        }

        private static bool TryGetTypeInfoForRuntimeCustomConverter<TJsonMetadataType>(global::System.Text.Json.JsonSerializerOptions options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<TJsonMetadataType> jsonTypeInfo)
        {
            global::System.Text.Json.Serialization.JsonConverter? converter = GetRuntimeConverterForType(typeof(TJsonMetadataType), options);
            if (converter != null)
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<TJsonMetadataType>(options, converter);
                return true;
            }

            jsonTypeInfo = null;
            return false;
        }

        private static global::System.Text.Json.Serialization.JsonConverter? GetRuntimeConverterForType(global::System.Type type, global::System.Text.Json.JsonSerializerOptions options)
        {
            for (int i = 0; i < options.Converters.Count; i++)
            {
                global::System.Text.Json.Serialization.JsonConverter? converter = options.Converters[i];
                if (converter?.CanConvert(type) == true)
                {
                    return ExpandConverter(type, converter, options, validateCanConvert: false);
                }
            }

            return null;
        }

        private static global::System.Text.Json.Serialization.JsonConverter ExpandConverter(global::System.Type type, global::System.Text.Json.Serialization.JsonConverter converter, global::System.Text.Json.JsonSerializerOptions options, bool validateCanConvert = true)
        {
            if (validateCanConvert && !converter.CanConvert(type))
            {
                throw new global::System.InvalidOperationException(global::System.String.Format("The converter '{0}' is not compatible with the type '{1}'.", converter.GetType(), type));
            }

            if (converter is global::System.Text.Json.Serialization.JsonConverterFactory factory)
            {
                converter = factory.CreateConverter(type, options)!;
                if (converter is null || converter is global::System.Text.Json.Serialization.JsonConverterFactory)
                {
                    throw new global::System.InvalidOperationException(global::System.String.Format("The converter '{0}' cannot return null or a JsonConverterFactory instance.", factory.GetType()));
                }
            }

            return converter;
        }

        private void Tea2DatabaseMetadata_ServerSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata_Server? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WritePropertyName(PropName_MIDCaptions);
            ListApci_MIDCaptionSerializeHandler(writer, value.MIDCaptions);
            writer.WritePropertyName(PropName_Partnumbers);
            ListApci_PartNumberSerializeHandler(writer, value.Partnumbers);
            writer.WritePropertyName(PropName_Mids);
            ListApci_MidSerializeHandler(writer, value.Mids);
            writer.WritePropertyName(PropName_Languages);
            ListApci_LanguageSerializeHandler(writer, value.Languages);
            writer.WritePropertyName(PropName_CoupledSubDatasets);
            ListApci_CoupledSubDatasetSerializeHandler(writer, value.CoupledSubDatasets);
            writer.WritePropertyName(PropName_ParameterCodes);
            ListApci_ParameterCodeSerializeHandler(writer, value.ParameterCodes);
            writer.WritePropertyName(PropName_FilterGroups);
            ListApci_FilterGroupSerializeHandler(writer, value.FilterGroups);
            writer.WritePropertyName(PropName_ParameterGroups);
            ListApci_ParameterGroupSerializeHandler(writer, value.ParameterGroups);
            writer.WritePropertyName(PropName_ProductGroupMidParameters);
            ListApci_ProductGroupMidParameterSerializeHandler(writer, value.ProductGroupMidParameters);
            writer.WritePropertyName(PropName_ProductGroupMids);
            ListApci_ProductGroupMidSerializeHandler(writer, value.ProductGroupMids);
            writer.WritePropertyName(PropName_UnitTos);
            ListApci_UnitToSerializeHandler(writer, value.UnitTos);
            writer.WritePropertyName(PropName_MeasurementLocales);
            ListApci_MeasurementLocaleSerializeHandler(writer, value.MeasurementLocales);
            writer.WritePropertyName(PropName_MeasurementLocaleUnits);
            ListApci_MeasurementLocaleUnitSerializeHandler(writer, value.MeasurementLocaleUnits);
            writer.WritePropertyName(PropName_Units);
            ListApci_UnitSerializeHandler(writer, value.Units);
            writer.WritePropertyName(PropName_Quantitys);
            ListApci_QuantitySerializeHandler(writer, value.Quantitys);
            writer.WritePropertyName(PropName_EnumValues);
            ListApci_EnumValueSerializeHandler(writer, value.EnumValues);
            writer.WritePropertyName(PropName_PIDs);
            ListApci_PIDSerializeHandler(writer, value.PIDs);
            writer.WritePropertyName(PropName_PPIDs);
            ListApci_PPIDSerializeHandler(writer, value.PPIDs);
            writer.WritePropertyName(PropName_RamPasswords);
            ListApci_RamPasswordSerializeHandler(writer, value.RamPasswords);
            writer.WritePropertyName(PropName_FlashPasswords);
            ListApci_FlashPasswordSerializeHandler(writer, value.FlashPasswords);
            writer.WritePropertyName(PropName_EEPROMPasswords);
            ListApci_EEPROMPasswordSerializeHandler(writer, value.EEPROMPasswords);
            writer.WriteString(PropName_LastUpdatedDate, value.LastUpdatedDate);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The source-generated <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo`1"/> for the type <see cref="global::System.Int32"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int> Int32 => _Int32 ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int>)Options.GetTypeInfo(typeof(int));

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int> Create_Int32(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<int>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<int>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.Int32Converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// The source-generated <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo`1"/> for the type <see cref="global::System.Int16"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<short> Int16 => _Int16 ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<short>)Options.GetTypeInfo(typeof(short));

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<short> Create_Int16(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<short>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<short> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<short>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.Int16Converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// The source-generated <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo`1"/> for the type <see cref="global::System.String"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string> String => _String ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string>)Options.GetTypeInfo(typeof(string));

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string> Create_String(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<string>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<string> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<string>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.StringConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <inheritdoc/>
        public override global::System.Text.Json.Serialization.Metadata.JsonTypeInfo? GetTypeInfo(global::System.Type type)
        {
            global::System.Text.Json.Serialization.Metadata.JsonTypeInfo? jsonTypeInfo;
            Options.TryGetTypeInfo(type, out jsonTypeInfo);
            return jsonTypeInfo;
        }

        /// <inheritdoc/>
        global::System.Text.Json.Serialization.Metadata.JsonTypeInfo? global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver.GetTypeInfo(global::System.Type type, global::System.Text.Json.JsonSerializerOptions options)
        {
            if (type == typeof(bool))
            {
                return Create_Boolean(options);
            }

            if (type == typeof(byte))
            {
                return Create_Byte(options);
            }

            if (type == typeof(double))
            {
                return Create_Double(options);
            }

            if (type == typeof(float))
            {
                return Create_Single(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset>))
            {
                return Create_ListApci_CoupledSubDataset(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword>))
            {
                return Create_ListApci_EEPROMPassword(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>))
            {
                return Create_ListApci_EnumValue(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>))
            {
                return Create_ListApci_FilterGroup(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>))
            {
                return Create_ListApci_FlashPassword(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>))
            {
                return Create_ListApci_Language(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>))
            {
                return Create_ListApci_MeasurementLocale(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>))
            {
                return Create_ListApci_MeasurementLocaleUnit(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>))
            {
                return Create_ListApci_Mid(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>))
            {
                return Create_ListApci_MIDCaption(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>))
            {
                return Create_ListApci_ParameterCode(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup>))
            {
                return Create_ListApci_ParameterGroup(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber>))
            {
                return Create_ListApci_PartNumber(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID>))
            {
                return Create_ListApci_PID(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID>))
            {
                return Create_ListApci_PPID(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid>))
            {
                return Create_ListApci_ProductGroupMid(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>))
            {
                return Create_ListApci_ProductGroupMidParameter(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>))
            {
                return Create_ListApci_Quantity(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>))
            {
                return Create_ListApci_RamPassword(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit>))
            {
                return Create_ListApci_Unit(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>))
            {
                return Create_ListApci_UnitTo(options);
            }

            if (type == typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata_Server>))
            {
                return Create_ListTea2DatabaseMetadata_Server(options);
            }

            if (type == typeof(global::System.DateTime))
            {
                return Create_DateTime(options);
            }

            if (type == typeof(global::System.DateTimeKind))
            {
                return Create_DateTimeKind(options);
            }

            if (type == typeof(global::System.DayOfWeek))
            {
                return Create_DayOfWeek(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_CoupledSubDataset))
            {
                return Create_Apci_CoupledSubDataset(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword))
            {
                return Create_Apci_EEPROMPassword(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue))
            {
                return Create_Apci_EnumValue(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup))
            {
                return Create_Apci_FilterGroup(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword))
            {
                return Create_Apci_FlashPassword(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language))
            {
                return Create_Apci_Language(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale))
            {
                return Create_Apci_MeasurementLocale(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit))
            {
                return Create_Apci_MeasurementLocaleUnit(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid))
            {
                return Create_Apci_Mid(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption))
            {
                return Create_Apci_MIDCaption(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode))
            {
                return Create_Apci_ParameterCode(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterGroup))
            {
                return Create_Apci_ParameterGroup(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumber))
            {
                return Create_Apci_PartNumber(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PID))
            {
                return Create_Apci_PID(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PPID))
            {
                return Create_Apci_PPID(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid))
            {
                return Create_Apci_ProductGroupMid(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter))
            {
                return Create_Apci_ProductGroupMidParameter(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity))
            {
                return Create_Apci_Quantity(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword))
            {
                return Create_Apci_RamPassword(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit))
            {
                return Create_Apci_Unit(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo))
            {
                return Create_Apci_UnitTo(options);
            }

            if (type == typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata_Server))
            {
                return Create_Tea2DatabaseMetadata_Server(options);
            }

            if (type == typeof(int))
            {
                return Create_Int32(options);
            }

            if (type == typeof(short))
            {
                return Create_Int16(options);
            }

            if (type == typeof(string))
            {
                return Create_String(options);
            }

            return null;
        }
    }
}
