#pragma warning disable CS0219 // Variable is assigned but its value is never used
#pragma warning disable CS8595 // Non-volatile field accessed in thread-safe method.
# nullable disable annotations // Disable nullability annotations because we're using the unannotated options properties which will confuse nullability analysis
#pragma warning disable CS0618 // Ignore warnings about obsolete members
#pragma warning disable IL3053 // Ignore warnings about obsolete members

namespace Torronix.ApciPlus.Data.Json
{
    using global::System.Collections.Generic;
    using global::System.Collections.Immutable;
    using global::System.Reflection;
    using global::System.Text;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Converters;
    using global::System.Text.Json.Serialization.Metadata;

    /// <summary>
    /// Source-generated JSON type metadata for compile-time serialization/deserialization.
    /// </summary>
    internal partial class Tea2DatabaseMetadataJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language> Create_Apci_Language(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_LanguagePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_LanguageSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_LanguagePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)obj).LanguageID,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)obj).LanguageID = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LanguageID",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language).GetProperty("LanguageID", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)obj).LanguageCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)obj).LanguageCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LanguageCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language).GetProperty("LanguageCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)obj).UpdateDate,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)obj).UpdateDate = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "UpdateDate",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language).GetProperty("UpdateDate", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

            return properties;
        }

        private void Apci_LanguageSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteNumber(PropName_LanguageID, value.LanguageID);
            writer.WriteString(PropName_LanguageCode, value.LanguageCode);
            writer.WriteString(PropName_UpdateDate, value.UpdateDate);
            writer.WriteEndObject();
        }
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale> Apci_MeasurementLocale => _Apci_MeasurementLocale ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale));

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale> Create_Apci_MeasurementLocale(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_MeasurementLocalePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_MeasurementLocaleSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_MeasurementLocalePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale)obj).MeasurementLocale,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale)obj).MeasurementLocale = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MeasurementLocale",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale).GetProperty("MeasurementLocale", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale)obj).MeasurementLocaleCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale)obj).MeasurementLocaleCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MeasurementLocaleCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale).GetProperty("MeasurementLocaleCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            return properties;
        }

        private void Apci_MeasurementLocaleSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteNumber(PropName_MeasurementLocale, value.MeasurementLocale);
            writer.WriteString(PropName_MeasurementLocaleCode, value.MeasurementLocaleCode);
            writer.WriteEndObject();
        }
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit> Apci_MeasurementLocaleUnit => _Apci_MeasurementLocaleUnit ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit));

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit> Create_Apci_MeasurementLocaleUnit(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_MeasurementLocaleUnitPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_MeasurementLocaleUnitSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_MeasurementLocaleUnitPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).QuantityCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).QuantityCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "QuantityCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit).GetProperty("QuantityCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).UnitGroup,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).UnitGroup = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "UnitGroup",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit).GetProperty("UnitGroup", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).MeasurementLocale,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).MeasurementLocale = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MeasurementLocale",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit).GetProperty("MeasurementLocale", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).MeasurementLocaleUnitCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).MeasurementLocaleUnitCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MeasurementLocaleUnitCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit).GetProperty("MeasurementLocaleUnitCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

            return properties;
        }

        private void Apci_MeasurementLocaleUnitSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteNumber(PropName_QuantityCode, value.QuantityCode);
            writer.WriteNumber(PropName_UnitGroup, value.UnitGroup);
            writer.WriteNumber(PropName_MeasurementLocale, value.MeasurementLocale);
            writer.WriteNumber(PropName_MeasurementLocaleUnitCode, value.MeasurementLocaleUnitCode);
            writer.WriteEndObject();
        }
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid> Apci_Mid => _Apci_Mid ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid));
    }
}
#pragma warning restore CS0219 // Variable is assigned but its value is never used
#pragma warning restore CS8595 // Non-volatile field accessed in thread-safe method.
#pragma warning restore CS0618 // Ignore warnings about obsolete members
#pragma warning restore IL3053 // Ignore warnings about obsolete members
#nullable enable annotations // Restore nullability annotations
