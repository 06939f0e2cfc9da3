/*
 * Supplies System.Text.Json contract metadata for the caption and description types in
 * ApciWrapper. For Apci_ParameterCodeDescription, Apci_PartNumberCaption and Apci_PidCaption, a
 * Create_ method builds a JsonTypeInfo. It wires in a parameterless constructor, a deferred
 * initializer that describes each type's three properties, and a serialize handler that writes the
 * object straight to a Utf8JsonWriter. If the options carry a runtime custom converter for the
 * type, that metadata is skipped. The public accessors cache each JsonTypeInfo in a backing field
 * on first use, getting it through Options.GetTypeInfo. Apci_PidSubCaption appears here only as
 * such a cached accessor.
 */
namespace Torronix.ApciPlus.Data.Json
{
    internal partial class Tea2DatabaseCaptionJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the contract for Apci_ParameterCodeDescription against the given options. On both
        /// paths the result is stamped with this context as its originating resolver before it is
        /// returned.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription> Create_Apci_ParameterCodeDescription(global::System.Text.Json.JsonSerializerOptions options)
        {
            // If the options hold a custom converter for this type, the helper returns a type info
            // built around that converter. The object metadata below is then never built, so the
            // property initializer and serialize handler are not used for this type.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>? jsonTypeInfo))
            {
                // Deserialization goes through ObjectCreator: it builds an empty instance with the
                // parameterless constructor, then fills each property through its setter. No
                // constructor parameters are involved, which is why both parameterized-constructor
                // entries are null.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_ParameterCodeDescriptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_ParameterCodeDescriptionSerializeHandler
                };

                // The property list is not built here. CreateObjectInfo keeps the
                // PropertyMetadataInitializer lambda, which captures options and calls the static
                // PropInit method when the properties are first needed.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>(options, objectInfo);
                // A null NumberHandling on the type means no per-type override, so whatever number
                // handling the options specify applies.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set after the branch so that the converter-based info and the object-based info both
            // record this context as their source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes the three serializable properties of Apci_ParameterCodeDescription in the same
        /// order the serialize handler writes them: ParameterCode, Language, Text. It is static and
        /// depends only on the options passed in, so calling it again yields equivalent metadata.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_ParameterCodeDescriptionPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array length must equal the number of info entries filled below; adding a
            // property means growing this array and adding another indexed assignment.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            // ParameterCode is read and written through strongly typed lambdas rather than
            // reflection. The setter's null-forgiving operator only silences the nullability
            // warning, so a JSON null is still stored as null.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription)obj).ParameterCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription)obj).ParameterCode = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ParameterCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription).GetProperty("ParameterCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            // CreatePropertyInfo combines the descriptor with the options to produce the runtime
            // property. With Converter null, the default string converter from the options is
            // used.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

            // Language is a byte. The default converter rejects JSON numbers outside 0 to 255 (for
            // example 300) with an error rather than wrapping them. Because NumberHandling is
            // null, a quoted number like "3" is accepted only if the options allow reading numbers
            // from strings.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription)obj).Language,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription).GetProperty("Language", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            // Text uses the same null-tolerant setter pattern as ParameterCode.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription)obj).Text,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription)obj).Text = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Text",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription).GetProperty("Text", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            // Returned to the metadata system, which attaches these entries to the object info for
            // reading and for any serialization that does not use the handler.
            return properties;
        }

        /// <summary>
        /// Writes an Apci_ParameterCodeDescription without going through the property metadata. It
        /// does not consult the options; names come from the shared PropName_ fields and the member
        /// order is fixed.
        /// </summary>
        private void Apci_ParameterCodeDescriptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription? value)
        {
            // A null instance becomes the JSON literal null, not an empty object, and nothing else
            // is written.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // If ParameterCode is null, WriteString emits a JSON null for this member instead of
            // skipping it.
            writer.WriteString(PropName_ParameterCode, value.ParameterCode);
            // Language is written as a plain JSON number; a value of 2 produces the number 2,
            // never a quoted string.
            writer.WriteNumber(PropName_Language, value.Language);
            writer.WriteString(PropName_Text, value.Text);
            // Closes the object opened above; every non-null call writes exactly three members
            // between start and end.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption> Apci_PartNumberCaption
        {
            // Lazy cache: the first read asks Options.GetTypeInfo, which resolves the type through
            // this context, casts the non-generic result to the typed form, and stores it. Later
            // reads return the stored instance. The check-then-assign is not synchronized, so
            // concurrent first reads may each call GetTypeInfo, and the last assignment wins.
            get => _Apci_PartNumberCaption ?? (_Apci_PartNumberCaption = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption)));
        }

        /// <summary>
        /// Same construction as for the parameter-code type, here for Apci_PartNumberCaption: a
        /// runtime converter takes precedence, otherwise object metadata is built from the
        /// parameterless constructor and the property initializer.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption> Create_Apci_PartNumberCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>? jsonTypeInfo))
            {
                // Creation again relies on the public or non-public parameterless constructor.
                // ConstructorAttributeProviderFactory uses reflection only to look up that
                // constructor's attributes, not to create instances.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_PartNumberCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_PartNumberCaptionSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption>(options, objectInfo);
                // No per-type number handling, so the options' setting governs Id and Language.
                jsonTypeInfo.NumberHandling = null;
            }

            // Records this context as the resolver on whichever type info was produced.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lists Id, Caption and Language in the order the matching serialize handler writes them.
        /// This order differs from the other types, where Language comes second.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_PartNumberCaptionPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            // Id is a 32-bit int. A JSON value with a fraction, or one outside the int range,
            // fails to read under the default converter.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption)obj).Id,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption)obj).Id = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            // Caption accepts JSON null through the null-forgiving setter, as Text and
            // ParameterCode do.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption)obj).Caption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption)obj).Caption = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Caption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption).GetProperty("Caption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

            // Same byte handling as the other Language properties: 0 to 255 only.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption)obj).Language,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption).GetProperty("Language", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes an Apci_PartNumberCaption directly. For Id 7, a null Caption and Language 2, it
        /// writes an object holding the number 7, a JSON null and the number 2, in that order.
        /// </summary>
        private void Apci_PartNumberCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PartNumberCaption? value)
        {
            // A null reference is written as the JSON null literal and ends the call.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteNumber(PropName_Id, value.Id);
            // A null Caption becomes a JSON null member rather than being omitted.
            writer.WriteString(PropName_Caption, value.Caption);
            writer.WriteNumber(PropName_Language, value.Language);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption> Apci_PidCaption
        {
            // Cached accessor for Apci_PidCaption, with the same unsynchronized fill-on-first-read
            // behaviour as the part-number accessor above.
            get => _Apci_PidCaption ?? (_Apci_PidCaption = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption)));
        }

        /// <summary>
        /// Builds the Apci_PidCaption contract, deferring to a runtime converter from the options
        /// when one is registered for the type.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption> Create_Apci_PidCaption(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>? jsonTypeInfo))
            {
                // As with the other types, instances come from the parameterless constructor and
                // are populated property by property during reading.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_PidCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = Apci_PidCaptionSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption>(options, objectInfo);
                // Leaves number handling to the options, so PidNumber and Language follow the
                // global setting.
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks the resulting info as coming from this context on both paths.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes PidNumber, Language and PidCaption in the order the serialize handler below
        /// uses.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_PidCaptionPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            // PidNumber is a short, so readable values run from -32768 to 32767. For example,
            // 40000 in the JSON is rejected instead of being truncated.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<short> info0 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption)obj).PidNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption)obj).PidNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PidNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption).GetProperty("PidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(short), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<short>(options, info0);

            // Language is again a byte limited to 0 to 255.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte> info1 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption)obj).Language,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption).GetProperty("Language", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            // PidCaption stores a JSON null as null through the null-forgiving setter.
            global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string> info2 = new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption)obj).PidCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption)obj).PidCaption = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PidCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption).GetProperty("PidCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null)
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes an Apci_PidCaption directly, with a short and a byte as JSON numbers followed by
        /// the caption string. It skips the property metadata and ignores any options-based naming.
        /// </summary>
        private void Apci_PidCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidCaption? value)
        {
            // A null reference is written as the JSON null literal and nothing else.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteNumber(PropName_PidNumber, value.PidNumber);
            writer.WriteNumber(PropName_Language, value.Language);
            // A null PidCaption is written as a JSON null member.
            writer.WriteString(PropName_PidCaption, value.PidCaption);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption> Apci_PidSubCaption
        {
            // Only the cached accessor for Apci_PidSubCaption is present here. Like the others, it
            // fills its backing field on first read from Options.GetTypeInfo and casts the result
            // to the typed JsonTypeInfo.
            get => _Apci_PidSubCaption ?? (_Apci_PidSubCaption = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_PidSubCaption)));
        }
    }
}
