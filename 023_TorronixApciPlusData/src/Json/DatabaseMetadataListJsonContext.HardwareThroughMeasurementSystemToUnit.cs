/*
 * Supplies System.Text.Json contract metadata for the Hardware, HashAlgorithm, KeyTypeAlgorithm,
 * MeasurementSystem and MeasurementSystemToUnit types as part of DatabaseMetadataListJsonContext.
 * Each public property resolves its type info once through Options.GetTypeInfo and keeps it in a
 * backing field. Each Create_ method either takes the info that
 * TryGetTypeInfoForRuntimeCustomConverter hands back or builds it from scratch, then marks this
 * context as its resolver. Object types get a parameterless creator, a property table built on
 * demand, and a handler that writes JSON directly. The Hardware handler passes its two enum values
 * to the HashAlgorithm and KeyTypeAlgorithm infos, and the MeasurementSystem handler passes its
 * unit list to ListMeasurementSystemToUnitSerializeHandler.
 */
#nullable enable
#pragma warning disable CS0162, CS0219, CS0164 // unreachable code
#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable CA1308 // Normalize strings to uppercase
#pragma warning disable CA1812 // Avoid uninstantiated internal classes
#pragma warning disable CA1822 // Member does not access instance data
#pragma warning disable CA1861 // Avoid constant arrays as arguments
#pragma warning disable IDE0017 // Simplify object initialization
#pragma warning disable IDE0037 // Use inferred member name
#pragma warning disable IDE0044 // Make field readonly
namespace Torronix.ApciPlus.Data.Json
{
    using System;
    using System.Text.Encodings.Web;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;

    internal partial class DatabaseMetadataListJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the contract for Hardware. When the custom-converter check fails, it describes
        /// the object with a parameterless creator, a property table built on first use and a
        /// direct-write handler.
        /// </summary>
        private JsonTypeInfo<global::Hardware> Create_Hardware(JsonSerializerOptions options)
        {
            // A true result means the out value is already a complete type info, so the object
            // description below is skipped and only the resolver is stamped on it.
            if (!TryGetTypeInfoForRuntimeCustomConverter<Hardware>(options, out JsonTypeInfo<Hardware> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::Hardware>
                {
                    // Deserialization creates an empty Hardware and then applies each property's
                    // setter. Because the parameterized creator and the constructor-parameter
                    // metadata are null, no JSON value is bound through a constructor.
                    ObjectCreator = static () => new global::Hardware(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => HardwarePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Hardware).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                    SerializeHandler = HardwareSerializeHandler,
                };

                // Combines the creator, the lazy property initializer and SerializeHandler into
                // one type info tied to these options.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // The default value leaves Hardware without a number-handling rule of its own, so
                // numbers follow the setting in the options.
                jsonTypeInfo.NumberHandling = default;
            }

            // Records this context as the source of the info, whichever branch produced it, so the
            // library can tell which resolver owns it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns one JsonPropertyInfo per serialized Hardware property. Each entry pairs a static
        /// getter and setter with a reflection-based attribute lookup, and the array index matches
        /// the info number.
        /// </summary>
        private static JsonPropertyInfo[] HardwarePropInit(JsonSerializerOptions options)
        {
            // The length of 8 must equal the number of entries filled in below. A longer array
            // would leave null slots, and a shorter one would throw on the last assignment.
            var properties = new JsonPropertyInfo[8];

            // PartNumberFk is an int. With no converter and default number handling, it is read
            // and written as a plain JSON number.
            var info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Hardware),
                Converter = null,
                Getter = static (obj) => ((global::Hardware)obj).PartNumberFk,
                Setter = static (obj, value) => ((global::Hardware)obj).PartNumberFk = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PartNumberFk",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Hardware).GetProperty("PartNumberFk", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(int), global::System.Type.EmptyTypes, modifiers: null),
            };

            // Registers PartNumberFk under the same options, so it shares their converters and
            // naming.
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            // The string? type lets the property accept JSON null. The ! in the setter only
            // silences the nullable warning, so a null in the document is stored as null.
            var info1 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Hardware),
                Converter = null,
                Getter = static (obj) => ((global::Hardware)obj).PartNumberValue,
                Setter = static (obj, value) => ((global::Hardware)obj).PartNumberValue = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PartNumberValue",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Hardware).GetProperty("PartNumberValue", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(string), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            // MaximumKeyOffOnResetTime is a uint. A negative number or a value above 4294967295
            // cannot be read into it by the default number converter.
            var info2 = new JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Hardware),
                Converter = null,
                Getter = static (obj) => ((global::Hardware)obj).MaximumKeyOffOnResetTime,
                Setter = static (obj, value) => ((global::Hardware)obj).MaximumKeyOffOnResetTime = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MaximumKeyOffOnResetTime",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Hardware).GetProperty("MaximumKeyOffOnResetTime", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(uint), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            // MaximumHardResetTime uses the same uint contract as the previous entry, so the same
            // range applies.
            var info3 = new JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Hardware),
                Converter = null,
                Getter = static (obj) => ((global::Hardware)obj).MaximumHardResetTime,
                Setter = static (obj, value) => ((global::Hardware)obj).MaximumHardResetTime = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MaximumHardResetTime",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Hardware).GetProperty("MaximumHardResetTime", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(uint), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            // DoipEnabled reads and writes only JSON true or false, because no number or string
            // handling is set for it.
            var info4 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Hardware),
                Converter = null,
                Getter = static (obj) => ((global::Hardware)obj).DoipEnabled,
                Setter = static (obj, value) => ((global::Hardware)obj).DoipEnabled = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DoipEnabled",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Hardware).GetProperty("DoipEnabled", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(bool), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);

            // VapVersion follows the same nullable-string rule as PartNumberValue: a JSON null
            // becomes a null reference.
            var info5 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Hardware),
                Converter = null,
                Getter = static (obj) => ((global::Hardware)obj).VapVersion,
                Setter = static (obj, value) => ((global::Hardware)obj).VapVersion = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "VapVersion",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Hardware).GetProperty("VapVersion", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(string), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);

            // The KeyTypeAlgorithm property has a null Converter, so its values go through the
            // converter of the KeyTypeAlgorithm type info, which Create_KeyTypeAlgorithm builds
            // from the enum converter.
            var info6 = new JsonPropertyInfoValues<global::KeyTypeAlgorithm>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Hardware),
                Converter = null,
                Getter = static (obj) => ((global::Hardware)obj).KeyTypeAlgorithm,
                Setter = static (obj, value) => ((global::Hardware)obj).KeyTypeAlgorithm = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "KeyTypeAlgorithm",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Hardware).GetProperty("KeyTypeAlgorithm", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(global::KeyTypeAlgorithm), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);

            // HashAlgorithm follows the same rule and takes its converter from
            // Create_HashAlgorithm's enum-based info.
            var info7 = new JsonPropertyInfoValues<global::HashAlgorithm>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Hardware),
                Converter = null,
                Getter = static (obj) => ((global::Hardware)obj).HashAlgorithm,
                Setter = static (obj, value) => ((global::Hardware)obj).HashAlgorithm = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "HashAlgorithm",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Hardware).GetProperty("HashAlgorithm", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(global::HashAlgorithm), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[7] = JsonMetadataServices.CreatePropertyInfo(options, info7);

            // The array is returned in declaration order, and the library uses this order when it
            // serializes through metadata rather than through the handler.
            return properties;
        }

        /// <summary>
        /// Writes a Hardware straight to the writer in a fixed order: part number key, part number
        /// text, the two reset times, the DoIP flag, the version and then the two enums. If this
        /// order changes, the JSON property order changes with it.
        /// </summary>
        private void HardwareSerializeHandler(Utf8JsonWriter writer, global::Hardware? value)
        {
            // A null Hardware becomes the JSON literal null, with no braces.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // The PropName_ values are encoded names prepared ahead of time, so no escaping or
            // naming policy runs here.
            writer.WriteNumber(PropName_PartNumberFk, value.PartNumberFk);
            // When PartNumberValue is null, WriteString emits JSON null for the property instead
            // of an empty string.
            writer.WriteString(PropName_PartNumberValue, value.PartNumberValue);

            writer.WriteNumber(PropName_MaximumKeyOffOnResetTime, value.MaximumKeyOffOnResetTime);

            writer.WriteNumber(PropName_MaximumHardResetTime, value.MaximumHardResetTime);

            writer.WriteBoolean(PropName_DoipEnabled, value.DoipEnabled);
            writer.WriteString(PropName_VapVersion, value.VapVersion);
            // Writing the name first lets the nested Serialize call produce only the value, which
            // the enum's type info renders in its own format.
            writer.WritePropertyName(PropName_KeyTypeAlgorithm);
            // The call passes the KeyTypeAlgorithm type info, so the enum uses the converter
            // chosen in Create_KeyTypeAlgorithm rather than a fresh lookup.
            JsonSerializer.Serialize(writer, value.KeyTypeAlgorithm, this.KeyTypeAlgorithm);
            writer.WritePropertyName(PropName_HashAlgorithm);
            // HashAlgorithm follows the same name-then-value pattern, using the type info from the
            // HashAlgorithm property.
            JsonSerializer.Serialize(writer, value.HashAlgorithm, this.HashAlgorithm);

            // Closes the object opened at the start. Every non-null path must reach this line, or
            // the writer is left inside an unfinished object.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::HashAlgorithm> HashAlgorithm
        {
            // On the first read, the info is fetched from Options and cached in _HashAlgorithm.
            // Later reads return the cached instance, and the ! tells the compiler the result is
            // non-null.
            get => _HashAlgorithm ?? (_HashAlgorithm = (JsonTypeInfo<global::HashAlgorithm>)Options.GetTypeInfo(typeof(global::HashAlgorithm)))!;
        }

        /// <summary>
        /// HashAlgorithm is built as a value type info around a converter, not as an object with
        /// properties.
        /// </summary>
        private JsonTypeInfo<global::HashAlgorithm> Create_HashAlgorithm(JsonSerializerOptions options)
        {
            // If the custom-converter check succeeds, that info takes the place of the enum
            // converter set up below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<HashAlgorithm>(options, out JsonTypeInfo<HashAlgorithm> jsonTypeInfo))
            {
                // GetEnumConverter supplies the library's default enum converter for these
                // options, and CreateValueInfo wraps it. No property table or write handler is
                // involved.
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::HashAlgorithm>(options, JsonMetadataServices.GetEnumConverter<global::HashAlgorithm>(options));
            }

            // Both branches are marked as owned by this context before the info is returned.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::KeyTypeAlgorithm> KeyTypeAlgorithm
        {
            // Caches the KeyTypeAlgorithm info in the same way as the HashAlgorithm property: one
            // lookup through Options, then the stored value.
            get => _KeyTypeAlgorithm ?? (_KeyTypeAlgorithm = (JsonTypeInfo<global::KeyTypeAlgorithm>)Options.GetTypeInfo(typeof(global::KeyTypeAlgorithm)))!;
        }

        /// <summary>
        /// Mirrors Create_HashAlgorithm for KeyTypeAlgorithm. A custom-converter info wins;
        /// otherwise the default enum converter is wrapped as a value type info.
        /// </summary>
        private JsonTypeInfo<global::KeyTypeAlgorithm> Create_KeyTypeAlgorithm(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<KeyTypeAlgorithm>(options, out JsonTypeInfo<KeyTypeAlgorithm> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::KeyTypeAlgorithm>(options, JsonMetadataServices.GetEnumConverter<global::KeyTypeAlgorithm>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::MeasurementSystem> MeasurementSystem
        {
            // Caches the MeasurementSystem info after the first lookup through Options.
            get => _MeasurementSystem ?? (_MeasurementSystem = (JsonTypeInfo<global::MeasurementSystem>)Options.GetTypeInfo(typeof(global::MeasurementSystem)))!;
        }

        /// <summary>
        /// Builds the MeasurementSystem contract with the same pattern as Hardware: parameterless
        /// creator, lazy property table and direct-write handler.
        /// </summary>
        private JsonTypeInfo<global::MeasurementSystem> Create_MeasurementSystem(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<MeasurementSystem>(options, out JsonTypeInfo<MeasurementSystem> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::MeasurementSystem>
                {
                    // Like Hardware, a MeasurementSystem is created empty, and its four properties
                    // are then set one at a time from the JSON.
                    ObjectCreator = static () => new global::MeasurementSystem(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => MeasurementSystemPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::MeasurementSystem).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                    SerializeHandler = MeasurementSystemSerializeHandler,
                };

                // Joins the creator, the property initializer and
                // MeasurementSystemSerializeHandler into the info for these options.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // With no type-level number handling, CaptionId and the other numbers follow the
                // options.
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns the four MeasurementSystem property contracts. The array size and the info
        /// indexes must stay in step.
        /// </summary>
        private static JsonPropertyInfo[] MeasurementSystemPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[4];

            // GlobalId is a nullable string, so a JSON null is stored as a null reference.
            var info0 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::MeasurementSystem),
                Converter = null,
                Getter = static (obj) => ((global::MeasurementSystem)obj).GlobalId,
                Setter = static (obj, value) => ((global::MeasurementSystem)obj).GlobalId = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "GlobalId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::MeasurementSystem).GetProperty("GlobalId", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(string), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            // CaptionId is a uint, which limits it to the range 0 to 4294967295 when read from
            // JSON.
            var info1 = new JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::MeasurementSystem),
                Converter = null,
                Getter = static (obj) => ((global::MeasurementSystem)obj).CaptionId,
                Setter = static (obj, value) => ((global::MeasurementSystem)obj).CaptionId = value,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::MeasurementSystem).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(uint), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            // DefaultCaption follows the same nullable-string rule as GlobalId.
            var info2 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::MeasurementSystem),
                Converter = null,
                Getter = static (obj) => ((global::MeasurementSystem)obj).DefaultCaption,
                Setter = static (obj, value) => ((global::MeasurementSystem)obj).DefaultCaption = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::MeasurementSystem).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(string), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            // MeasurementSystemToUnits is a List of MeasurementSystemToUnit. With no converter of
            // its own, its elements are handled through the list's type info.
            var info3 = new JsonPropertyInfoValues<global::System.Collections.Generic.List<global::MeasurementSystemToUnit>?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::MeasurementSystem),
                Converter = null,
                Getter = static (obj) => ((global::MeasurementSystem)obj).MeasurementSystemToUnits,
                Setter = static (obj, value) => ((global::MeasurementSystem)obj).MeasurementSystemToUnits = value!,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "MeasurementSystemToUnits",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::MeasurementSystem).GetProperty("MeasurementSystemToUnits", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(global::System.Collections.Generic.List<global::MeasurementSystemToUnit>), global::System.Type.EmptyTypes, modifiers: null),
            };

            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);

            return properties;
        }

        /// <summary>
        /// Writes a MeasurementSystem as an object with GlobalId, CaptionId, DefaultCaption and
        /// then the unit list, in that order.
        /// </summary>
        private void MeasurementSystemSerializeHandler(Utf8JsonWriter writer, global::MeasurementSystem? value)
        {
            // A null MeasurementSystem is written as JSON null, with no object.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // A null GlobalId is written as a JSON null property, not skipped.
            writer.WriteString(PropName_GlobalId, value.GlobalId);

            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            // The name is written before the list, so ListMeasurementSystemToUnitSerializeHandler
            // only has to write the value part.
            writer.WritePropertyName(PropName_MeasurementSystemToUnits);
            // The list goes through its own write handler rather than JsonSerializer.Serialize, so
            // the nested array is also written directly.
            ListMeasurementSystemToUnitSerializeHandler(writer, value.MeasurementSystemToUnits);

            // Closes the object, and so balances the WriteStartObject call above.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::MeasurementSystemToUnit> MeasurementSystemToUnit
        {
            // Caches the MeasurementSystemToUnit info after one lookup through Options, the same
            // way as the other properties.
            get => _MeasurementSystemToUnit ?? (_MeasurementSystemToUnit = (JsonTypeInfo<global::MeasurementSystemToUnit>)Options.GetTypeInfo(typeof(global::MeasurementSystemToUnit)))!;
        }

        /// <summary>
        /// Builds the contract for a single MeasurementSystemToUnit element with the same object
        /// pattern as MeasurementSystem.
        /// </summary>
        private JsonTypeInfo<global::MeasurementSystemToUnit> Create_MeasurementSystemToUnit(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<MeasurementSystemToUnit>(options, out JsonTypeInfo<MeasurementSystemToUnit> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::MeasurementSystemToUnit>
                {
                    // Each element is created empty and then filled through the property table
                    // that MeasurementSystemToUnitPropInit returns.
                    ObjectCreator = static () => new global::MeasurementSystemToUnit(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => MeasurementSystemToUnitPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::MeasurementSystemToUnit).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                    SerializeHandler = MeasurementSystemToUnitSerializeHandler,
                };

                // Ties the element's creator, properties and write handler to these options.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // The default value leaves number handling to the options for this type too.
                jsonTypeInfo.NumberHandling = default;
            }

            // Marks this context as the owner of the element info on either path.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore CS0162, CS0219, CS0164 // unreachable code
#pragma warning restore CA1062 // Validate arguments of public methods
#pragma warning restore CA1308 // Normalize strings to uppercase
#pragma warning restore CA1812 // Avoid uninstantiated internal classes
#pragma warning restore CA1822 // Member does not access instance data
#pragma warning restore CA1861 // Avoid constant arrays as arguments
#pragma warning restore IDE0037 // Use inferred member name
#pragma warning restore IDE0044 // Make field readonly
