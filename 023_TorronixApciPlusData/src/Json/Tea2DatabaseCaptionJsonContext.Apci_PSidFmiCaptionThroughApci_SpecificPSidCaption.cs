/*
 * Lets System.Text.Json read and write the Apci_PSidFmiCaption, Apci_QuantityCaption and
 * Apci_SpecificPSidCaption caption types without reflection-based discovery, and writes
 * Apci_PpidSubCaption, Apci_PSidFmiCaption and Apci_QuantityCaption directly to a Utf8JsonWriter.
 * Each fully described type follows the same path. A public property caches the type's
 * JsonTypeInfo by asking Options for it. A Create_ method builds that info from a parameterless
 * constructor, a lazily run property initializer and a direct serialize handler. The handlers
 * share the PropName_ members, so the property list and the handler are two descriptions of one
 * JSON shape and must change together.
 */
namespace Torronix.ApciPlus.Data.Json {
    using Torronix.ApciPlus.Data.ApciWrapper;
    using System;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;

    internal partial class Tea2DatabaseCaptionJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Writes an Apci_PpidSubCaption as one JSON object with four members in fixed order:
        /// PpidNumber, Language, BitNumber, then PpidSubCaption. All four go through WriteString,
        /// so each appears as a JSON string value.
        /// </summary>
        private void Apci_PpidSubCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PpidSubCaption? value)
        {
            // A null instance becomes the bare literal null in place of an object. The early
            // return skips the start-object token, so the writer's nesting stays balanced.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Every member write must sit between this start and the matching end, or the output
            // is not a single well-formed object.
            writer.WriteStartObject();

            // Member names come from the shared PropName_ members rather than literals. Renaming
            // one changes the JSON of every handler that uses it; PropName_Language, for example,
            // is also used by both handlers below.
            writer.WriteString(PropName_PpidNumber, value.PpidNumber);
            writer.WriteString(PropName_Language, value.Language);
            writer.WriteString(PropName_BitNumber, value.BitNumber);
            // For a string value, null is written as a JSON null member rather than being left
            // out, so the object always carries all four members.
            writer.WriteString(PropName_PpidSubCaption, value.PpidSubCaption);

            writer.WriteEndObject();
        }
        /// <summary>
        /// Caches the metadata in _Apci_PSidFmiCaption. The first read calls Options.GetTypeInfo,
        /// and later reads return the stored instance. The ??= is not locked, so two threads racing
        /// on the first read can each resolve the type before one result is stored. The cast relies
        /// on the resolver returning the generic info for this exact type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption> Apci_PSidFmiCaption
            => _Apci_PSidFmiCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption));

        /// <summary>
        /// Builds the metadata for Apci_PSidFmiCaption against the given options. Both branches end
        /// with the same resolver stamp and return, so the result is always non-null and tied to
        /// this context.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption> Create_Apci_PSidFmiCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If the options carry a custom converter for this type, the helper returns info built
            // around that converter. All object metadata below is then skipped, including the
            // direct serialize handler.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption>? jsonTypeInfo))
            {
                // Reading creates the object with the parameterless constructor and fills it
                // through the property setters, because no parameterized creator or constructor
                // parameters are given. The property list is built only when first needed. The
                // initializer lambda ignores its own argument and uses the options passed to this
                // method. The constructor is found by reflection only when its attributes are
                // requested.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_PSidFmiCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_PSidFmiCaptionSerializeHandler
                };

                // CreateObjectInfo turns the collected values into the type's info. Setting
                // NumberHandling to null leaves number handling to the options instead of fixing
                // it on the type.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // The originating resolver is set in both branches, including the converter branch, so
            // every info this method returns names this context as its source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Returns five property descriptors in the order MidNumber, PSidNumber, FmiNumber,
        /// Language, FmiCaption. The array length must equal the number of descriptors filled in,
        /// or a slot is left null.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_PSidFmiCaptionPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[5];

            // The generic argument is the property's CLR type, byte here. Getter and setter cast
            // the boxed instance back to Apci_PSidFmiCaption. Converter null leaves the byte
            // converter to be chosen from the options.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                // JsonPropertyName null means the JSON name is derived from PropertyName, so a
                // naming policy in the options can still change it. IgnoreCondition null means the
                // options' default ignore rule applies. AttributeProviderFactory finds the
                // property by name and exact return type only when its attributes are asked for.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).MidNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).MidNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MidNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption).GetProperty("MidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // Descriptors are stored by index, and this index order is the member order when
            // serializing through the metadata rather than through the handler.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            // PSidNumber is the only short member, so it holds -32768 to 32767, while the byte
            // members hold 0 to 255. A JSON number outside the declared type's range does not read
            // into it.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<short>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).PSidNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).PSidNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PSidNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption).GetProperty("PSidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(short), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            // FmiNumber is a byte, like MidNumber, so a JSON value such as 300 or -1 is out of
            // range for it.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).FmiNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).FmiNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FmiNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption).GetProperty("FmiNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

            // Language is a byte in this type, and the handler writes it with WriteNumber, so it
            // appears as a JSON number such as 2, not as a string.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).Language,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption).GetProperty("Language", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

            // FmiCaption is the only reference-typed member here. The nullable string argument
            // lets a null caption pass through the setter on read and the handler on write.
            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).FmiCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).FmiCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FmiCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption).GetProperty("FmiCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // This last slot fills index 4, completing the array of five.
            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info4);

            return properties;
        }

        /// <summary>
        /// Writes an Apci_PSidFmiCaption in the same member order as the descriptor array. For
        /// example, MidNumber 1, PSidNumber -2, FmiNumber 3, Language 0 and FmiCaption null give
        /// five members with values 1, -2, 3, 0 and null, named by the matching PropName_ members.
        /// </summary>
        private void Apci_PSidFmiCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption? value)
        {
            // As in the other handlers, a null instance yields a JSON null, and the method returns
            // before opening an object.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // The four numeric members are written as unquoted JSON numbers equal to the stored
            // values. A negative PSidNumber keeps its sign.
            writer.WriteNumber(PropName_MidNumber, value.MidNumber);
            writer.WriteNumber(PropName_PSidNumber, value.PSidNumber);
            writer.WriteNumber(PropName_FmiNumber, value.FmiNumber);
            writer.WriteNumber(PropName_Language, value.Language);
            // The caption is written last. A null caption still produces the member, with a JSON
            // null value.
            writer.WriteString(PropName_FmiCaption, value.FmiCaption);

            writer.WriteEndObject();
        }
        /// <summary>
        /// Same lazy cache as the Apci_PSidFmiCaption property, backed by _Apci_QuantityCaption and
        /// carrying the same unlocked first-read race.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption> Apci_QuantityCaption
            => _Apci_QuantityCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption));

        /// <summary>
        /// Same steps as Create_Apci_PSidFmiCaption, wired to Apci_QuantityCaptionPropInit and
        /// Apci_QuantityCaptionSerializeHandler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption> Create_Apci_QuantityCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A custom converter for Apci_QuantityCaption in the options replaces the object
            // metadata and the direct handler.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption>? jsonTypeInfo))
            {
                // The initializer again captures this method's options and ignores the argument
                // the callback is given.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_QuantityCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_QuantityCaptionSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // A null NumberHandling defers to the options' setting.
                jsonTypeInfo.NumberHandling = null;
            }

            // Stamped in both branches, so converter-based info is also tied to this context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Returns three descriptors in the order QuantityCode, Language, QuantityCaption. The
        /// array length of 3 must match the slots filled.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_QuantityCaptionPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            // QuantityCode is a byte, so JSON input must be a whole number from 0 to 255 to read
            // into it.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption)obj).QuantityCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption)obj).QuantityCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "QuantityCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption).GetProperty("QuantityCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            // Language is a byte here too, matching its type in Apci_PSidFmiCaption, and is
            // written with WriteNumber by this type's handler.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption)obj).Language,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption).GetProperty("Language", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            // QuantityCaption is the only nullable reference member of this type.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption)obj).QuantityCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption)obj).QuantityCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "QuantityCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption).GetProperty("QuantityCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<global::System.Type>(), modifiers: null)
            };

            // Index 2 is the last slot, so the array is fully populated before it is returned.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes an Apci_QuantityCaption with three members in descriptor order. For example,
        /// QuantityCode 12, Language 1 and QuantityCaption "Flow" give the values 12, 1 and "Flow",
        /// names taken from the PropName_ members.
        /// </summary>
        private void Apci_QuantityCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption? value)
        {
            // A null instance is written as JSON null, and no object is opened.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // Both byte members are emitted as unquoted numbers. The caption follows and, when
            // null, is written as a null member rather than omitted.
            writer.WriteNumber(PropName_QuantityCode, value.QuantityCode);
            writer.WriteNumber(PropName_Language, value.Language);
            writer.WriteString(PropName_QuantityCaption, value.QuantityCaption);

            writer.WriteEndObject();
        }
        /// <summary>
        /// Lazily caches Apci_SpecificPSidCaption metadata in _Apci_SpecificPSidCaption by the same
        /// unlocked ??= pattern as the other two properties.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption> Apci_SpecificPSidCaption
            => _Apci_SpecificPSidCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption));

        /// <summary>
        /// Builds Apci_SpecificPSidCaption metadata by the same steps as the other two Create_
        /// methods. Its property list and direct writes come from Apci_SpecificPSidCaptionPropInit
        /// and Apci_SpecificPSidCaptionSerializeHandler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption> Create_Apci_SpecificPSidCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When the options hold a custom converter for this type, that converter's info is
            // used and the object description is not built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>? jsonTypeInfo))
            {
                // Objects are created with the parameterless constructor and filled by setters.
                // The property list is deferred until first use and built with this method's
                // options.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_SpecificPSidCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_SpecificPSidCaptionSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // Number handling is left to the options, as for the other types.
                jsonTypeInfo.NumberHandling = null;
            }

            // Every path, converter or object metadata, marks this context as the originating
            // resolver before returning.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
