/*
 * Supplies System.Text.Json metadata for the wrapper types Apci_Language, Apci_MeasurementLocale,
 * Apci_MeasurementLocaleUnit and Apci_Mid, so they can be read and written without
 * reflection-based discovery. Each public accessor fetches a JsonTypeInfo once through
 * Options.GetTypeInfo and caches it in a backing field. The matching Create_ method builds object
 * metadata from three parts: a parameterless creator, a property-table callback and a direct-write
 * SerializeHandler. It skips that metadata when a runtime custom converter is registered for the
 * type. The property tables (the PropInit methods) are built only when the serializer invokes the
 * callback, and the handlers write through shared PropName_ encoded names rather than through
 * those tables.
 */
namespace Torronix.ApciPlus.Data.Json
{
    internal partial class Tea2DatabaseMetadata_ServerListJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the three property descriptors for Apci_Language in a fixed order: LanguageID as
        /// a byte, then LanguageCode and UpdateDate as strings. The options are passed to every
        /// CreatePropertyInfo call so each property binds its converter and policies from the same
        /// options instance. Adding a property means growing the array, adding a descriptor and
        /// adding a write to Apci_LanguageSerializeHandler, because the handler does not read this
        /// table.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_LanguagePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The length must equal the number of slots filled below; a slot left unset stays null
            // in the returned array.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            // Converter is null, so the byte converter comes from the options. NumberHandling
            // default leaves the quoting rules to the options. JsonPropertyName null means the
            // JSON name is PropertyName as adjusted by any naming policy. The getter and setter
            // cast obj to Apci_Language, so handing them another type throws InvalidCastException.
            // AttributeProviderFactory looks the property up by reflection only when attributes
            // are requested, and it includes non-public members in that search.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)obj).LanguageID,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)obj).LanguageID = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "LanguageID",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language).GetProperty("LanguageID", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Type.EmptyTypes, null)
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
            // The null-forgiving operators only silence nullability warnings. A JSON null for
            // LanguageCode still reaches the setter as null, and a null property value is read
            // back out as null.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)obj).LanguageCode!,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)obj).LanguageCode = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "LanguageCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language).GetProperty("LanguageCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Type.EmptyTypes, null)
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);
            // UpdateDate is carried as plain text, so the serializer does no date parsing or
            // formatting. Whatever string the JSON holds is stored unchanged.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)obj).UpdateDate!,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)obj).UpdateDate = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "UpdateDate",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language).GetProperty("UpdateDate", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Type.EmptyTypes, null)
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes an Apci_Language straight to the writer in the order LanguageID, LanguageCode,
        /// UpdateDate. A null instance becomes the JSON literal null instead of an empty object.
        /// LanguageID goes out as a bare number, so a value of 3 is written as 3 and not as "3". A
        /// null LanguageCode or UpdateDate string is written by WriteString as JSON null. The names
        /// come from the PropName_ fields, so they must stay in step with the names in
        /// Apci_LanguagePropInit.
        /// </summary>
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

        /// <summary>
        /// The ??= stores the first result in _Apci_MeasurementLocale, and later reads return the
        /// cached instance. The assignment is not synchronized, so two threads reading it first at
        /// the same moment may each call GetTypeInfo and store their own result.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale> Apci_MeasurementLocale { get => _Apci_MeasurementLocale ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale)); }
        /// <summary>
        /// If the options hold a custom converter for Apci_MeasurementLocale,
        /// TryGetTypeInfoForRuntimeCustomConverter returns true with an info built around that
        /// converter. In that case the object metadata below, including the fast SerializeHandler,
        /// is not used.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale> Create_Apci_MeasurementLocale(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale>
                {
                    // Reading JSON relies on the parameterless constructor: an empty instance is
                    // created first, and each property is then filled through its setter.
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale(),
                    PropertyMetadataInitializer = _ => Apci_MeasurementLocalePropInit(options),
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Type.EmptyTypes, null),
                    SerializeHandler = Apci_MeasurementLocaleSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // Clearing type-level NumberHandling lets each property follow the options' number
                // rules. Under the default rules, a quoted "5" for a byte property is rejected on
                // read.
                jsonTypeInfo.NumberHandling = null;
            }

            // Records this context as the source of the info. The serializer checks this before it
            // will call the SerializeHandler fast path, and both branches above need it set.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Builds the two descriptors for Apci_MeasurementLocale: MeasurementLocale as a byte, then
        /// MeasurementLocaleCode as a string. The same options flow into both, and
        /// Apci_MeasurementLocaleSerializeHandler must be kept in the same order and naming.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_MeasurementLocalePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            // Because the property is a byte, a JSON number outside 0 to 255, such as 300, or a
            // fractional value fails on read with a JsonException instead of being truncated.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale)obj).MeasurementLocale,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale)obj).MeasurementLocale = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MeasurementLocale",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale).GetProperty("MeasurementLocale", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Type.EmptyTypes, null)
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
            // MeasurementLocaleCode has the same null behaviour as LanguageCode: a JSON null is
            // stored as null despite the null-forgiving setter.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale)obj).MeasurementLocaleCode!,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale)obj).MeasurementLocaleCode = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MeasurementLocaleCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocale).GetProperty("MeasurementLocaleCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Type.EmptyTypes, null)
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            return properties;
        }

        /// <summary>
        /// Writes MeasurementLocale as a number and MeasurementLocaleCode as a string, or the
        /// literal null for a null instance. For MeasurementLocale 2 with a null code, the object
        /// holds the number 2 and a JSON null.
        /// </summary>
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

        /// <summary>
        /// The same unsynchronized lazy cache, here for Apci_MeasurementLocaleUnit in
        /// _Apci_MeasurementLocaleUnit.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit> Apci_MeasurementLocaleUnit { get => _Apci_MeasurementLocaleUnit ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)); }
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit> Create_Apci_MeasurementLocaleUnit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A runtime custom converter for Apci_MeasurementLocaleUnit takes precedence, exactly
            // as in Create_Apci_MeasurementLocale.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit>
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit(),
                    PropertyMetadataInitializer = _ => Apci_MeasurementLocaleUnitPropInit(options),
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Type.EmptyTypes, null),
                    SerializeHandler = Apci_MeasurementLocaleUnitSerializeHandler
                };

                // Reaching this point means no custom converter exists. Type-level NumberHandling
                // is then cleared so all four byte properties follow the options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_MeasurementLocaleUnitPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // All four properties of Apci_MeasurementLocaleUnit are bytes, in the order
            // QuantityCode, UnitGroup, MeasurementLocale, MeasurementLocaleUnitCode. The serialize
            // handler writes them in that same order.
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
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "QuantityCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit).GetProperty("QuantityCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Type.EmptyTypes, null)
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
            // UnitGroup uses the same byte range rule as the other properties: values 0 to 255
            // only, with anything else failing on read.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).UnitGroup,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).UnitGroup = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "UnitGroup",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit).GetProperty("UnitGroup", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Type.EmptyTypes, null)
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);
            // This MeasurementLocale shares its JSON name with the property of the same name on
            // Apci_MeasurementLocale, and the handlers for both types write it from the same
            // PropName_MeasurementLocale field.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).MeasurementLocale,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).MeasurementLocale = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MeasurementLocale",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit).GetProperty("MeasurementLocale", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Type.EmptyTypes, null)
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);
            // MeasurementLocaleUnitCode is typed byte here, while MeasurementLocaleCode on
            // Apci_MeasurementLocale is a string. JSON for this property must therefore be a
            // number, not text.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).MeasurementLocaleUnitCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit)obj).MeasurementLocaleUnitCode = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MeasurementLocaleUnitCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MeasurementLocaleUnit).GetProperty("MeasurementLocaleUnitCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, typeof(byte), global::System.Type.EmptyTypes, null)
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

            return properties;
        }

        /// <summary>
        /// Writes the four byte properties as bare numbers, so every non-null instance produces an
        /// object with four numeric members. For example, values 1, 2, 0 and 7 appear as those four
        /// numbers in that order. Only a null instance yields null.
        /// </summary>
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

        /// <summary>
        /// The cached accessor for Apci_Mid follows the same ??= pattern with _Apci_Mid and the
        /// same unsynchronized first read.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid> Apci_Mid { get => _Apci_Mid ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid)); }
        /// <summary>
        /// Builds Apci_Mid metadata the same way as the other Create_ methods. It wires in
        /// Apci_MidPropInit for the lazy property table and Apci_MidSerializeHandler for direct
        /// writes, and a parameterless constructor is used for reads.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid> Create_Apci_Mid(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid(),
                    PropertyMetadataInitializer = _ => Apci_MidPropInit(options),
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, global::System.Type.EmptyTypes, null),
                    SerializeHandler = Apci_MidSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // No type-level number handling is set for Apci_Mid, so its numeric properties
                // follow the options' defaults.
                jsonTypeInfo.NumberHandling = null;
            }

            // The origin is set on either branch, so a converter-based info for Apci_Mid is also
            // tagged with this context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
