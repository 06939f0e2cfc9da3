/*
 * Describes four data classes to System.Text.Json so it can read and write them without runtime
 * reflection, and exposes a fifth as a cached type-info property. Each type has up to four parts.
 * A public property caches whatever `Options.GetTypeInfo` returns for the type. `Create_` builds
 * object metadata from a parameterless constructor, a `PropInit` array of typed getters and
 * setters, and a `SerializeHandler`. The `SerializeHandler` writes the object straight to a
 * `Utf8JsonWriter` in a fixed key order. The handlers write their keys from the shared `PropName_`
 * fields.
 */
namespace Torronix.ApciPlus.Data.Json {
    internal partial class Tea2DatabaseMetadata_ServerListJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the property metadata for `Apci_ProductGroupMid`: `ProductId` as int and
        /// `MidNumber` as byte. Each entry pairs a static getter and setter with the declaring
        /// type, so reading and writing need no reflection. The array's slot order matches the
        /// order the serialize handler writes the keys.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_ProductGroupMidPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The size of 2 must equal the number of entries filled below; a smaller array would
            // throw on the second store, and a larger one would leave a null slot.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            // The generic argument `int` must match the CLR type of `ProductId`, because the
            // getter and setter are typed delegates and the converter is chosen from this type.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid)obj).ProductId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid)obj).ProductId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ProductId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid).GetProperty("ProductId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(int), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // `CreatePropertyInfo` binds the values to these options, so the entry is only valid
            // with the options object passed in.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid)obj).MidNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid)obj).MidNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MidNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid).GetProperty("MidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // `MidNumber` fills slot 1, after `ProductId`, keeping the same order the handler
            // writes.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            // The caller owns the returned array. A fresh one is built on every call, so calls
            // share no state.
            return properties;
        }

        /// <summary>
        /// Writes one `Apci_ProductGroupMid` as a JSON object, skipping the metadata-driven path.
        /// With `ProductId` 42 and `MidNumber` 7 it emits an object holding the numbers 42 and 7,
        /// in that order.
        /// </summary>
        private void Apci_ProductGroupMidSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMid? value)
        {
            // A null reference becomes the JSON literal null rather than an empty object, so the
            // start and end object calls below are never reached for it.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Start and end must pair up, or the writer is left inside an open object and later
            // writes or validation fail.
            writer.WriteStartObject();
            writer.WriteNumber(PropName_ProductId, value.ProductId);
            // `Utf8JsonWriter` has no byte overload, so the byte is widened to int. Any value from
            // 0 to 255 is written unchanged, for example 255 becomes 255.
            writer.WriteNumber(PropName_MidNumber, (int)value.MidNumber);
            writer.WriteEndObject();
        }
    }
}
namespace Torronix.ApciPlus.Data.Json {
    internal partial class Tea2DatabaseMetadata_ServerListJsonContext
    {
        /// <summary>
        /// Entry point for `Apci_ProductGroupMidParameter` metadata, which can be passed to
        /// `JsonSerializer` calls that take a `JsonTypeInfo&lt;T&gt;`.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter> Apci_ProductGroupMidParameter
        {
            // On the first access, the result of `Options.GetTypeInfo` is stored in the backing
            // field, and later accesses return it without another lookup. The cast holds because
            // the lookup is by this exact type.
            get => _Apci_ProductGroupMidParameter ?? (_Apci_ProductGroupMidParameter = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)));
        }

        /// <summary>
        /// Produces the type info for `Apci_ProductGroupMidParameter`. A runtime custom converter
        /// registered on the options takes precedence. Otherwise an object contract is built from a
        /// parameterless constructor, the `PropInit` array and the fast serialize handler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter> Create_Apci_ProductGroupMidParameter(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When the options carry a custom converter for this type, that converter's info is
            // used and none of the object metadata below is built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>? jsonTypeInfo))
            {
                // `ProductId`, `MidNumber` and `ParameterCode` are set through setters after
                // construction, because no parameterized constructor creator is given.
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>
                {
                    // Reading JSON first calls this to get an empty instance, then assigns each
                    // matched property through its setter.
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => global::Torronix.ApciPlus.Data.Json.Tea2DatabaseMetadata_ServerListJsonContext.Apci_ProductGroupMidParameterPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_ProductGroupMidParameterSerializeHandler
                };

                // Combines the object values with the options into a typed contract. This happens
                // only when no custom converter was found above.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter>(options, objectInfo);
                // `default` is strict number handling, so numbers must be JSON numbers: a quoted
                // "5" for `ProductId` is rejected when reading and never written.
                jsonTypeInfo.NumberHandling = default;
            }

            // Set on both branches, so the returned info, including one from a custom converter,
            // records this context as its resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }


        /// <summary>
        /// Builds the three property entries for `Apci_ProductGroupMidParameter`. The int and byte
        /// entries match those of `Apci_ProductGroupMid`, and a string `ParameterCode` is added in
        /// slot 2.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_ProductGroupMidParameterPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Must stay at 3 to match the three `CreatePropertyInfo` stores at indexes 0, 1 and 2.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)obj).ProductId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)obj).ProductId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ProductId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter).GetProperty("ProductId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(int), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)obj).MidNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)obj).MidNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MidNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter).GetProperty("MidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            // `ParameterCode` is a reference type, so a null value is possible. It travels through
            // the getter and setter like any other string.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)obj).ParameterCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter)obj).ParameterCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "ParameterCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter).GetProperty("ParameterCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Filling slot 2 last keeps the metadata order the same as the handler's key order:
            // `ProductId`, `MidNumber`, `ParameterCode`.
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes an `Apci_ProductGroupMidParameter` as one flat object with two numbers and a
        /// string. A null object becomes the JSON literal null.
        /// </summary>
        private void Apci_ProductGroupMidParameterSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ProductGroupMidParameter? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // `ProductId` is already an int and is written without conversion, for example -1 is
            // written as -1.
            writer.WriteNumber(PropName_ProductId, value.ProductId);
            writer.WriteNumber(PropName_MidNumber, (int)value.MidNumber);
            // A null `ParameterCode` is written as the JSON literal null under its key, so the key
            // is still present.
            writer.WriteString(PropName_ParameterCode, value.ParameterCode);
            writer.WriteEndObject();
        }
    }
}
namespace Torronix.ApciPlus.Data.Json {
    internal partial class Tea2DatabaseMetadata_ServerListJsonContext
    {
        /// <summary>
        /// Cached type info for `Apci_Quantity`, built the same way as the other types: one lookup
        /// through `Options`, then reused.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity> Apci_Quantity
        {
            // Same lazy pattern as the other type-info properties: the cast result is kept in
            // `_Apci_Quantity` after the first lookup.
            get => _Apci_Quantity ?? (_Apci_Quantity = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity)));
        }

        /// <summary>
        /// Produces the contract for `Apci_Quantity`, a class with a single byte property. It
        /// follows the same converter-first then object-metadata steps as
        /// `Create_Apci_ProductGroupMidParameter`.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity> Create_Apci_Quantity(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A custom converter on the options replaces the whole object contract for
            // `Apci_Quantity`.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>? jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => global::Torronix.ApciPlus.Data.Json.Tea2DatabaseMetadata_ServerListJsonContext.Apci_QuantityPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_QuantitySerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity>(options, objectInfo);
                // With strict number handling, `QuantityCode` must be an unquoted JSON number.
                // Reading a value above 255 fails because it does not fit in a byte.
                jsonTypeInfo.NumberHandling = default;
            }

            // Links the info back to this context whichever branch produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }


        /// <summary>
        /// Returns a one-entry array describing `QuantityCode` as a byte.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_QuantityPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // One slot for one property; adding a property to `Apci_Quantity` needs a larger array
            // here and a new write in the handler.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[1];

            // Byte typing decides the converter: when reading, JSON numbers from 0 to 255 are
            // accepted, and a number like 300 or -1 is rejected.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity)obj).QuantityCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity)obj).QuantityCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "QuantityCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity).GetProperty("QuantityCode", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // The single entry goes in slot 0, the only slot in the array.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info0);

            return properties;
        }

        /// <summary>
        /// Emits `Apci_Quantity` as an object with one numeric key, or the JSON literal null when
        /// the value is null.
        /// </summary>
        private void Apci_QuantitySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Quantity? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // The byte is widened to int for the writer, so `QuantityCode` 12 is written as the
            // number 12.
            writer.WriteNumber(PropName_QuantityCode, (int)value.QuantityCode);
            writer.WriteEndObject();
        }
    }
}
namespace Torronix.ApciPlus.Data.Json {
    internal partial class Tea2DatabaseMetadata_ServerListJsonContext
    {
        /// <summary>
        /// Cached type info for `Apci_RamPassword`, fetched once through `Options` and then
        /// returned from the backing field.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword> Apci_RamPassword
        {
            // The first access stores the lookup result, and repeat accesses skip
            // `Options.GetTypeInfo`.
            get => _Apci_RamPassword ?? (_Apci_RamPassword = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)));
        }

        /// <summary>
        /// Builds the contract for `Apci_RamPassword`, which has a string `PartNumber` and two byte
        /// properties. Construction goes through the parameterless constructor followed by setters.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword> Create_Apci_RamPassword(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A converter registered for `Apci_RamPassword` on the options wins over the object
            // metadata built below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>? jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => global::Torronix.ApciPlus.Data.Json.Tea2DatabaseMetadata_ServerListJsonContext.Apci_RamPasswordPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = Apci_RamPasswordSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            // Set after either branch so the resolver link is present on every returned info.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }


        /// <summary>
        /// Describes the three `Apci_RamPassword` properties in the order `PartNumber`,
        /// `PWReadWriteHighByte`, `PWReadWriteLowByte`, the same order the handler writes them.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_RamPasswordPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Three slots for three `CreatePropertyInfo` calls; the count and the indexes must
            // stay in step.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            // `PartNumber` is the only string here and the only member that can be null.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)obj).PartNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)obj).PartNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PartNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword).GetProperty("PartNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

            // The two byte entries are kept as separate JSON numbers; nothing here combines them
            // into one value.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)obj).PWReadWriteHighByte,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)obj).PWReadWriteHighByte = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PWReadWriteHighByte",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword).GetProperty("PWReadWriteHighByte", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            // Same shape as the entry above. Only the property name, getter and setter differ, and
            // it fills slot 2.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)obj).PWReadWriteLowByte,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword)obj).PWReadWriteLowByte = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PWReadWriteLowByte",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword).GetProperty("PWReadWriteLowByte", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(byte), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<byte>(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes the `PartNumber` string followed by the two byte values, each widened to an int.
        /// A null object becomes the JSON literal null.
        /// </summary>
        private void Apci_RamPasswordSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_RamPassword? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // A null `PartNumber` is written as JSON null rather than dropped, so all three keys
            // always appear for a non-null object.
            writer.WriteString(PropName_PartNumber, value.PartNumber);
            // The byte is widened to int for the writer: 0 becomes 0 and 255 becomes 255, so the
            // range 0 to 255 survives without change.
            writer.WriteNumber(PropName_PWReadWriteHighByte, (int)value.PWReadWriteHighByte);
            writer.WriteNumber(PropName_PWReadWriteLowByte, (int)value.PWReadWriteLowByte);
            writer.WriteEndObject();
        }
    }
}
namespace Torronix.ApciPlus.Data.Json {
    internal partial class Tea2DatabaseMetadata_ServerListJsonContext
    {
        /// <summary>
        /// Type-info accessor for `Apci_Unit`; no `PropInit` or serialize handler for that type
        /// appears here.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit> Apci_Unit
        {
            // Caches the cast result of `Options.GetTypeInfo` in `_Apci_Unit` on first use. The
            // cast would throw if the options returned info for a different type.
            get => _Apci_Unit ?? (_Apci_Unit = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit)));
        }
    }
}
