#pragma warning disable CS8669
namespace Torronix.ApciPlus.Data.Json
{
    using System;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;

    internal partial class Tea2DatabaseCaption_ServerListJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Returns the contract for Apci_PSidFmiCaption built against the given options. The
        /// options are captured by the property initializer lambda, so property metadata is built
        /// for the same options instance as the object metadata.
        /// </summary>
        private JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption> Create_Apci_PSidFmiCaption(System.Text.Json.JsonSerializerOptions options)
        {
            // When this call succeeds, its type info is used unchanged and none of the object
            // metadata below is built; only the resolver stamp at the end is applied to it.
            if (!TryGetTypeInfoForRuntimeCustomConverter<Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption>(options, out JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption> jsonTypeInfo))
            {
                // ObjectCreator uses the parameterless constructor, so deserialization creates an
                // empty instance and then fills it through property setters. With both
                // constructor-parameter members left null, no constructor arguments are ever bound
                // from JSON. PropertyMetadataInitializer is a delegate, so the property list is
                // built only when the library asks for it.
                JsonObjectInfoValues<Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption> objectInfo = new JsonObjectInfoValues<Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption>
                {
                    ObjectCreator = static () => new Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_PSidFmiCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption).GetConstructor(
                        bindingAttr: System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                        binder: null,
                        types: [],
                        modifiers: null),
                    SerializeHandler = Apci_PSidFmiCaptionSerializeHandler
                };

                // The library combines the creator, initializer and handler into a single
                // JsonTypeInfo tied to these options.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption>(options, objectInfo);
                // Null leaves number handling to whatever the options specify, rather than fixing
                // a type-level override.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set outside the if block so converter-based and object-based type info both record
            // this context as the resolver that produced them.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds one property descriptor per serialized member of Apci_PSidFmiCaption: MidNumber
        /// (byte), PSidNumber (short), FmiNumber (byte), Language (byte) and FmiCaption (string).
        /// The array order is the member order the library sees on the metadata-driven path.
        /// </summary>
        private static JsonPropertyInfo[] Apci_PSidFmiCaptionPropInit(JsonSerializerOptions options)
        {
            // The size must equal the number of descriptors stored below; adding a member without
            // growing the array throws IndexOutOfRangeException on the extra store.
            var properties = new JsonPropertyInfo[5];

            // Getter and setter cast the untyped object to the declaring class, so they are valid
            // only for instances of that class. With JsonPropertyName null and no converter, the
            // JSON name comes from PropertyName under the options' naming policy, and the value
            // uses the default byte converter.
            var info0 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption),
                Converter = null,
                Getter = static obj => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).MidNumber,
                Setter = static (obj, value) => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).MidNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MidNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption).GetProperty("MidNumber", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), Type.EmptyTypes, null),
            };
            // Builds the JsonPropertyInfo for MidNumber from the descriptor, applying the supplied
            // options.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info0);

            // PSidNumber is the one short-typed member here, so its descriptor and its reflection
            // lookup both name short. If the property's type changes, the typeof argument in
            // AttributeProviderFactory must change with it, or GetProperty finds no match.
            var info1 = new JsonPropertyInfoValues<short>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption),
                Converter = null,
                Getter = static obj => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).PSidNumber,
                Setter = static (obj, value) => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).PSidNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PSidNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption).GetProperty("PSidNumber", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(short), Type.EmptyTypes, null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<short>(options, info1);

            var info2 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption),
                Converter = null,
                Getter = static obj => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).FmiNumber,
                Setter = static (obj, value) => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).FmiNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FmiNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption).GetProperty("FmiNumber", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), Type.EmptyTypes, null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info2);

            var info3 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption),
                Converter = null,
                Getter = static obj => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).Language,
                Setter = static (obj, value) => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption).GetProperty("Language", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), Type.EmptyTypes, null),
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info3);

            // FmiCaption is the only reference-typed member of this class, so it is the only one
            // that can hold null.
            var info4 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption),
                Converter = null,
                Getter = static obj => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).FmiCaption,
                Setter = static (obj, value) => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption)obj).FmiCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FmiCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption).GetProperty("FmiCaption", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), Type.EmptyTypes, null),
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo<string>(options, info4);

            return properties;
        }

        /// <summary>
        /// Writes an Apci_PSidFmiCaption straight to the writer with the pre-encoded PropName_
        /// names, in place of walking the property list. Its field order matches the order of the
        /// property initializer.
        /// </summary>
        private void Apci_PSidFmiCaptionSerializeHandler(System.Text.Json.Utf8JsonWriter writer, Torronix.ApciPlus.Data.ApciWrapper.Apci_PSidFmiCaption? value)
        {
            // A null instance becomes the JSON literal null and no object is opened, so the writer
            // is never left with an unclosed object.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Start and end object calls must stay paired. A member written between them becomes a
            // property of this object.
            writer.WriteStartObject();
            // byte and short values go through the int overload of WriteNumber. For example, a
            // MidNumber of 7 is written as the bare number 7, not as a string or a base64 byte
            // array.
            writer.WriteNumber(PropName_MidNumber, value.MidNumber);
            writer.WriteNumber(PropName_PSidNumber, value.PSidNumber);
            writer.WriteNumber(PropName_FmiNumber, value.FmiNumber);
            writer.WriteNumber(PropName_Language, value.Language);
            // When FmiCaption is null, Utf8JsonWriter.WriteString writes the property with a JSON
            // null value, so the key still appears in the output.
            writer.WriteString(PropName_FmiCaption, value.FmiCaption);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption> Apci_QuantityCaption
        {
            // The first read asks the options for Apci_QuantityCaption's type info and stores it
            // in _Apci_QuantityCaption. Later reads return the stored instance without going back
            // to the options.
            get => _Apci_QuantityCaption ??= (JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption>)Options.GetTypeInfo(typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption));
        }

        /// <summary>
        /// Works like Create_Apci_PSidFmiCaption, here for Apci_QuantityCaption, whose member list
        /// is produced by Apci_QuantityCaptionPropInit.
        /// </summary>
        private JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption> Create_Apci_QuantityCaption(System.Text.Json.JsonSerializerOptions options)
        {
            // A successful call bypasses the parameterless creator, the property list and
            // Apci_QuantityCaptionSerializeHandler entirely.
            if (!TryGetTypeInfoForRuntimeCustomConverter<Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption>(options, out JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption> jsonTypeInfo))
            {
                JsonObjectInfoValues<Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption> objectInfo = new JsonObjectInfoValues<Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption>
                {
                    ObjectCreator = static () => new Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_QuantityCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption).GetConstructor(
                        bindingAttr: System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                        binder: null,
                        types: [],
                        modifiers: null),
                    SerializeHandler = Apci_QuantityCaptionSerializeHandler
                };

                // Null number handling on the next line again defers to the options' setting.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Stamped on both branches, as in the other Create_ methods.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes the three serialized members of Apci_QuantityCaption in the order
        /// QuantityCode, Language, QuantityCaption.
        /// </summary>
        private static JsonPropertyInfo[] Apci_QuantityCaptionPropInit(JsonSerializerOptions options)
        {
            // Three slots match the three descriptors below; a mismatch fails with an index error
            // when the array is filled.
            var properties = new JsonPropertyInfo[3];

            var info0 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption),
                Converter = null,
                Getter = static obj => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption)obj).QuantityCode,
                Setter = static (obj, value) => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption)obj).QuantityCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "QuantityCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption).GetProperty("QuantityCode", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), Type.EmptyTypes, null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info0);

            // Language is a byte here, as it is on Apci_PSidFmiCaption, so both classes use the
            // same converter type for it.
            var info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption),
                Converter = null,
                Getter = static obj => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption)obj).Language,
                Setter = static (obj, value) => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption).GetProperty("Language", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), Type.EmptyTypes, null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            // QuantityCaption is this class's only string member and the only one that may be
            // null.
            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption),
                Converter = null,
                Getter = static obj => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption)obj).QuantityCaption,
                Setter = static (obj, value) => ((Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption)obj).QuantityCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "QuantityCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption).GetProperty("QuantityCaption", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), Type.EmptyTypes, null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            return properties;
        }

        /// <summary>
        /// The direct writer for Apci_QuantityCaption. It writes null for a null instance, and
        /// otherwise writes one object in the same member order as Apci_QuantityCaptionPropInit.
        /// </summary>
        private void Apci_QuantityCaptionSerializeHandler(System.Text.Json.Utf8JsonWriter writer, Torronix.ApciPlus.Data.ApciWrapper.Apci_QuantityCaption? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Each call below writes a name and its value, so the output looks like {QuantityCode:
            // n, Language: n, QuantityCaption: text}, with names taken from the PropName_ fields.
            writer.WriteStartObject();
            writer.WriteNumber(PropName_QuantityCode, value.QuantityCode);
            // PropName_Language is also used by the Apci_PSidFmiCaption handler. Changing that
            // field renames the key in the output of both classes.
            writer.WriteNumber(PropName_Language, value.Language);
            // A null QuantityCaption is written as a JSON null value, not left out.
            writer.WriteString(PropName_QuantityCaption, value.QuantityCaption);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// a given type.
        /// </summary>
        public JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption> Apci_SpecificPSidCaption
        {
            // Fetched lazily and cached in _Apci_SpecificPSidCaption, the same pattern used by the
            // Apci_QuantityCaption property.
            get => _Apci_SpecificPSidCaption ??= (JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>)Options.GetTypeInfo(typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption));
        }

        /// <summary>
        /// Returns the Apci_SpecificPSidCaption contract for the given options. Its members come
        /// from Apci_SpecificPSidCaptionPropInit and its direct writer is
        /// Apci_SpecificPSidCaptionSerializeHandler.
        /// </summary>
        private JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption> Create_Apci_SpecificPSidCaption(System.Text.Json.JsonSerializerOptions options)
        {
            // As in the other two Create_ methods, a successful call returns that type info, and
            // the object metadata is built only when it fails.
            if (!TryGetTypeInfoForRuntimeCustomConverter<Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>(options, out JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption> jsonTypeInfo))
            {
                JsonObjectInfoValues<Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption> objectInfo = new JsonObjectInfoValues<Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>
                {
                    ObjectCreator = static () => new Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_SpecificPSidCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption).GetConstructor(
                        bindingAttr: System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                        binder: null,
                        types: [],
                        modifiers: null),
                    SerializeHandler = Apci_SpecificPSidCaptionSerializeHandler
                };

                // The new type info has the parameterless creator and no constructor parameters,
                // so deserialized instances are filled through setters.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_SpecificPSidCaption>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // The resolver stamp is the final step on both paths, done before the type info is
            // returned.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore CS8669
