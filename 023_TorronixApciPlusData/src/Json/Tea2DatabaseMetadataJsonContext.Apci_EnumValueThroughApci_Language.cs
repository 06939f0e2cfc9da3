/*
 * Holds the JSON contract for three ApciWrapper record types (Apci_EnumValue, Apci_FilterGroup and
 * Apci_FlashPassword), a direct writer for Apci_EEPROMPassword, and a cached accessor for
 * Apci_Language. Each record type follows the same path. A Create_ method builds a JsonTypeInfo
 * from the options. A PropInit method lists one property descriptor per member with its getter and
 * setter. A SerializeHandler writes the same members straight to a Utf8JsonWriter, using PropName_
 * fields shared across the partial class. Reading always goes through the creator and the setters,
 * while writing can use either the descriptors or the handler, so both must list the same members
 * in the same order.
 */
#pragma warning disable CS0618 // Access to obsolete members
#pragma warning disable CA1507 // Duplicate names allowed (nested types from multiple parents)

namespace Torronix.ApciPlus.Data.Json {
    internal partial class Tea2DatabaseMetadataJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver {
        
        /// <summary>
        /// Writes an Apci_EEPROMPassword as one JSON object with seven members. The order is
        /// PartNumber, AreaNumber, the four password bytes, then ChecksumAddress. The JSON names
        /// come from the shared PropName_ fields.
        /// </summary>
        private void Apci_EEPROMPasswordSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EEPROMPassword? value) {
            // A null instance becomes the JSON literal null rather than an empty object, so a
            // missing entry in a list or member stays distinguishable from one with default
            // values.
            if (value == null) {
                writer.WriteNullValue();
                return;
            }
            // Each WriteStartObject here is matched by the WriteEndObject below, and there is no
            // return between them. An early exit would leave the writer inside an open object.
            writer.WriteStartObject();
            // Utf8JsonWriter.WriteString writes JSON null when the string is null, so PartNumber
            // is always present in the output, even when unset.
            writer.WriteString(PropName_PartNumber, value.PartNumber);
            // The cast picks the int overload of WriteNumber, so AreaNumber is written as a plain
            // integer.
            writer.WriteNumber(PropName_AreaNumber, (int)value.AreaNumber);
            // Utf8JsonWriter has no byte overload of WriteNumber, so each byte is widened to int.
            // For example, a byte of 0xA5 is written as 165, and every byte value from 0 to 255
            // fits.
            writer.WriteNumber(PropName_PWReadHighByte, (int)value.PWReadHighByte);
            writer.WriteNumber(PropName_PWReadLowByte, (int)value.PWReadLowByte);
            writer.WriteNumber(PropName_PWReadWriteHighByte, (int)value.PWReadWriteHighByte);
            writer.WriteNumber(PropName_PWReadWriteLowByte, (int)value.PWReadWriteLowByte);
            // ChecksumAddress is passed without a cast and goes to whichever WriteNumber overload
            // matches its declared type.
            writer.WriteNumber(PropName_ChecksumAddress, value.ChecksumAddress);
            writer.WriteEndObject();
        }
        
        /// <summary>Defines the source generated JSON serialization contract metadata for a given type.</summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue> Apci_EnumValue => _Apci_EnumValue ?? (_Apci_EnumValue = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue)));

        /// <summary>
        /// Builds the contract for Apci_EnumValue against the given options. It either takes a
        /// converter-based contract or assembles object metadata, and in both cases it tags the
        /// result with this context.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue> Create_Apci_EnumValue(global::System.Text.Json.JsonSerializerOptions options) {
            // When the helper reports a runtime converter for the type in these options, its
            // contract is used as-is. No creator, property list or handler is built, and only the
            // resolver tag below is applied.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue> jsonTypeInfo))
            {
                // This bundle tells the library how to create an instance, how to describe its
                // properties, and how to write it directly.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue> objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>
                {
                    // Reading starts from this empty instance and then fills it through the
                    // property setters, so the type needs a parameterless constructor. The
                    // parameterized-constructor entries are left null.
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue(),
                    ObjectWithParameterizedConstructorCreator  = null,
                    PropertyMetadataInitializer = _ => Apci_EnumValuePropInit(options),
                    ConstructorParameterMetadataInitializer  = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_EnumValueSerializeHandler
                };

                // CreateObjectInfo combines the options and the bundle into the finished
                // JsonTypeInfo.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue>(options, objectInfo);
                // A null value sets no type-level number handling, so the options decide, for
                // example, whether a quoted number such as "7" is accepted.
                jsonTypeInfo.NumberHandling = null;
            }

            // This runs on both branches, so even a converter-based contract records this context
            // as the resolver that produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        
        /// <summary>
        /// Returns three descriptors for EnumCode, EnumValueCode and EnumValue. Their index order
        /// is the member order the metadata path writes, and it matches
        /// Apci_EnumValueSerializeHandler.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_EnumValuePropInit(global::System.Text.Json.JsonSerializerOptions options) {
            // The array length must equal the number of slots filled below. A slot left unfilled
            // would stay null in the returned array.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];
            // EnumCode is an int, so reading a JSON number outside the int range, or a fraction
            // such as 1.5, fails with a JsonException from the built-in converter.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                // These flags describe the declared member. Converter = null lets the options'
                // converter for the member type handle the value.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue)obj).EnumCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue)obj).EnumCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "EnumCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue).GetProperty("EnumCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Each descriptor is turned into a JsonPropertyInfo with the same options, so
            // per-property converters and naming are resolved consistently.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info0);
            // EnumValueCode is a byte. Reading 256 or -1 fails with a JsonException, while writing
            // widens the value to int.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue)obj).EnumValueCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue)obj).EnumValueCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "EnumValueCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue).GetProperty("EnumValueCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);
            // EnumValue is a double, so it keeps fractional values such as 2.5 that the two
            // integer members cannot hold.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<double>
            {
                // Because JsonPropertyName is null, the JSON name comes from PropertyName, passed
                // through any naming policy in the options. AttributeProviderFactory looks the
                // property up by the same name and by type double, so renaming or retyping the
                // member means updating both strings.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue)obj).EnumValue,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue)obj).EnumValue = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "EnumValue",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue).GetProperty("EnumValue", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(double), global::System.Array.Empty<global::System.Type>(), null),
            };
            // This fills the last slot, and the array is now complete in declaration order.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<double>(options, info2);
            return properties;
        }

        /// <summary>
        /// Writes Apci_EnumValue as an object with EnumCode, EnumValueCode and EnumValue, in the
        /// same order as Apci_EnumValuePropInit. A null instance becomes JSON null.
        /// </summary>
        private void Apci_EnumValueSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_EnumValue? value) {
            if (value == null) {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            writer.WriteNumber(PropName_EnumCode, value.EnumCode);
            // The byte is widened to int because there is no byte overload. For example, an
            // EnumValueCode of 12 is written as 12.
            writer.WriteNumber(PropName_EnumValueCode, (int)value.EnumValueCode);
            // Utf8JsonWriter rejects NaN and infinities with an ArgumentException, so a non-finite
            // EnumValue stops serialization here.
            writer.WriteNumber(PropName_EnumValue, value.EnumValue);
            writer.WriteEndObject();
        }
        
        /// <summary>Defines the source generated JSON serialization contract metadata for a given type.</summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup> Apci_FilterGroup => _Apci_FilterGroup ?? (_Apci_FilterGroup = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup)));

        /// <summary>
        /// Builds the Apci_FilterGroup contract in the same two-branch way as
        /// Create_Apci_EnumValue, with a parameterless creator and a lazily called
        /// Apci_FilterGroupPropInit.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup> Create_Apci_FilterGroup(global::System.Text.Json.JsonSerializerOptions options) {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup> objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup(),
                    ObjectWithParameterizedConstructorCreator  = null,
                    PropertyMetadataInitializer = _ => Apci_FilterGroupPropInit(options),
                    ConstructorParameterMetadataInitializer  = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_FilterGroupSerializeHandler
                };

                // The metadata is created only when no runtime converter was found. NumberHandling
                // is left to the options on the next line.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // The resolver tag is applied whichever branch produced jsonTypeInfo.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Returns three descriptors, FilterGroupID, ParameterCode and Exclusive, in the order
        /// Apci_FilterGroupSerializeHandler writes them.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_FilterGroupPropInit(global::System.Text.Json.JsonSerializerOptions options) {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];
            // FilterGroupID is an int and follows the same range rules as EnumCode when read.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup)obj).FilterGroupID,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup)obj).FilterGroupID = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FilterGroupID",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup).GetProperty("FilterGroupID", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info0);
            // The ! on value only silences nullability analysis. A JSON null for ParameterCode
            // still stores null in the property.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup)obj).ParameterCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup)obj).ParameterCode = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ParameterCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup).GetProperty("ParameterCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string?>(options, info1);
            // Exclusive is read only from the JSON literals true and false. A string "true" or the
            // number 1 is rejected.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup)obj).Exclusive,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup)obj).Exclusive = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Exclusive",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup).GetProperty("Exclusive", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info2);
            return properties;
        }

        /// <summary>
        /// Writes Apci_FilterGroup as an object with FilterGroupID, ParameterCode and Exclusive. A
        /// null instance becomes JSON null.
        /// </summary>
        private void Apci_FilterGroupSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FilterGroup? value) {
            if (value == null) {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            writer.WriteNumber(PropName_FilterGroupID, value.FilterGroupID);
            // A null ParameterCode is written as JSON null, so the member is still present.
            writer.WriteString(PropName_ParameterCode, value.ParameterCode);
            // WriteBoolean emits the literal true or false, which is the only form the Exclusive
            // descriptor accepts on reading.
            writer.WriteBoolean(PropName_Exclusive, value.Exclusive);
            writer.WriteEndObject();
        }
        
        /// <summary>Defines the source generated JSON serialization contract metadata for a given type.</summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword> Apci_FlashPassword => _Apci_FlashPassword ?? (_Apci_FlashPassword = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword)));

        /// <summary>
        /// Builds the Apci_FlashPassword contract with the same two branches, parameterless creator
        /// and lazy property list as the other Create_ methods.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword> Create_Apci_FlashPassword(global::System.Text.Json.JsonSerializerOptions options) {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword> objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword(),
                    ObjectWithParameterizedConstructorCreator  = null,
                    PropertyMetadataInitializer = _ => Apci_FlashPasswordPropInit(options),
                    ConstructorParameterMetadataInitializer  = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_FlashPasswordSerializeHandler
                };

                // Object metadata is used only when no runtime converter applies.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // The result is tagged with this context on both branches.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Returns three descriptors, PartNumber, PWReadHighByte and PWReadLowByte. Unlike the
        /// EEPROM writer above, there is no area, read-write byte or checksum member.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_FlashPasswordPropInit(global::System.Text.Json.JsonSerializerOptions options) {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];
            // PartNumber is a nullable string, and as with ParameterCode, a JSON null is stored as
            // null.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword)obj).PartNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword)obj).PartNumber = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PartNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword).GetProperty("PartNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string?>(options, info0);
            // Each password byte must be read from a JSON integer from 0 to 255. A value such as
            // 300 fails with a JsonException.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword)obj).PWReadHighByte,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword)obj).PWReadHighByte = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PWReadHighByte",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword).GetProperty("PWReadHighByte", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword)obj).PWReadLowByte,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword)obj).PWReadLowByte = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PWReadLowByte",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword).GetProperty("PWReadLowByte", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            // The low byte takes the last slot, matching the order of the handler's writes.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info2);
            return properties;
        }

        /// <summary>
        /// Writes Apci_FlashPassword as an object with PartNumber and the two read-password bytes.
        /// A null instance becomes JSON null.
        /// </summary>
        private void Apci_FlashPasswordSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FlashPassword? value) {
            if (value == null) {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStartObject();
            // A null PartNumber is written as JSON null, not left out.
            writer.WriteString(PropName_PartNumber, value.PartNumber);
            // Both bytes are widened to int for WriteNumber. For example, 0x0F is written as 15
            // and 0xFF as 255.
            writer.WriteNumber(PropName_PWReadHighByte, (int)value.PWReadHighByte);
            writer.WriteNumber(PropName_PWReadLowByte, (int)value.PWReadLowByte);
            writer.WriteEndObject();
        }
        
        /// <summary>Defines the source generated JSON serialization contract metadata for a given type.</summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language> Apci_Language => _Apci_Language ?? (_Apci_Language = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Language)));
    }
}
#pragma warning restore CA1507 // Duplicate names allowed (nested types from multiple parents)
#pragma warning restore CS0618 // Access to obsolete members
