/*
 * Supplies System.Text.Json metadata for three caption types (Apci_FmiCaption, Apci_GroupCaption
 * and Apci_ParameterCodeCaption) and exposes cached type-info properties for Apci_GroupCaption,
 * Apci_ParameterCodeCaption and Apci_ParameterCodeDescription. Each Create_ method first lets a
 * custom converter registered in the options take over. Otherwise it describes the type by a
 * parameterless constructor, a deferred property initializer and a direct serialize handler. The
 * PropInit methods build the getters and setters the serializer uses on its metadata path. The
 * SerializeHandler methods write the same three members in the same order straight to a
 * Utf8JsonWriter, taking names from the class's PropName_ fields, with PropName_Language shared by
 * all three types.
 */
#pragma warning disable CS8669
namespace Torronix.ApciPlus.Data.Json
{
    using global::System;
    using global::System.Buffers;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Reflection;
    using global::System.Runtime.CompilerServices;
    using global::System.Text.Encodings.Web;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Converters;
    using global::System.Text.Json.Serialization.Metadata;
    using global::Torronix.ApciPlus.Data.ApciWrapper;

    internal partial class Tea2DatabaseCaptionJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Returns Apci_FmiCaption metadata bound to the given options, carrying both the
        /// accessor-based description and the direct write path.
        /// </summary>
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption> Create_Apci_FmiCaption(JsonSerializerOptions options)
        {
            // When the options supply a custom converter for Apci_FmiCaption, the out value is
            // converter-based metadata and the whole description below is skipped, so neither the
            // accessors nor Apci_FmiCaptionSerializeHandler are used for that type.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption> jsonTypeInfo))
            {
                // Reading goes through ObjectCreator followed by the setters, since no
                // parameterized constructor is described. The property initializer is a closure
                // over options and ignores its argument, so the property array is built only when
                // the serializer first asks for it, not during this call.
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_FmiCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, Type.EmptyTypes, modifiers: null),
                    SerializeHandler = Apci_FmiCaptionSerializeHandler
                };

                // CreateObjectInfo combines the description with the options. Setting
                // NumberHandling to null afterwards leaves number handling to whatever the options
                // specify, with no per-type override.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            // Assigned on both branches, so converter-based metadata is also attributed to this
            // context as its resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }


        /// <summary>
        /// Builds the three descriptors in member order. Slot 0 is FmiNumber, slot 1 Language and
        /// slot 2 FmiCaption, the same order Apci_FmiCaptionSerializeHandler writes them in.
        /// </summary>
        private static JsonPropertyInfo[] Apci_FmiCaptionPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[3];

            // Byte members have no converter set, so the options' default byte handling applies.
            // For example, an FmiNumber of 7 is written as the JSON number 7, while a JSON value
            // such as 300 cannot be read back into a byte.
            var info0 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption)obj).FmiNumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption)obj).FmiNumber = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FmiNumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption).GetProperty("FmiNumber", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<Type>(), modifiers: null),
            };
            // CreatePropertyInfo binds each descriptor to the same options as the object info, so
            // all three slots share one configuration.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info0);

            var info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption)obj).Language,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption).GetProperty("Language", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<Type>(), modifiers: null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            // FmiCaption is the only reference-typed member here. With IgnoreCondition null,
            // whether a null caption is skipped on the metadata path depends on the options'
            // default ignore setting rather than on this descriptor.
            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption)obj).FmiCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption)obj).FmiCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FmiCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption).GetProperty("FmiCaption", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<Type>(), modifiers: null),
            };
            // Each AttributeProviderFactory defers its reflection lookup (by name, exact return
            // type and no index parameters) into a lambda. Reflection therefore runs only if
            // attributes are actually requested.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            return properties;
        }
        /// <summary>
        /// Writes an Apci_FmiCaption without consulting the property array, so a change to member
        /// names or order in Apci_FmiCaptionPropInit is not reflected here unless it is made in
        /// both places.
        /// </summary>
        private void Apci_FmiCaptionSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_FmiCaption? value)
        {
            // A null reference becomes the JSON literal null rather than an empty object.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // For an instance with FmiNumber 3, Language 1 and FmiCaption "x", one object is
            // written holding 3, 1 and "x" under PropName_FmiNumber, PropName_Language and
            // PropName_FmiCaption, in that order.
            writer.WriteStartObject();

            writer.WriteNumber(PropName_FmiNumber, value.FmiNumber);
            writer.WriteNumber(PropName_Language, value.Language);
            // WriteString emits JSON null for a null caption, so this key is present even when the
            // caption is unset.
            writer.WriteString(PropName_FmiCaption, value.FmiCaption);

            writer.WriteEndObject();
        }
        /// <summary>
        /// Resolves the Apci_GroupCaption metadata through Options on first read and caches it in
        /// _Apci_GroupCaption, so later reads skip the lookup. Concurrent first reads may each
        /// resolve, and the last assignment is kept.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption> Apci_GroupCaption => _Apci_GroupCaption ?? (_Apci_GroupCaption = (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption)));

        /// <summary>
        /// Follows the same steps as Create_Apci_FmiCaption for Apci_GroupCaption: converter check
        /// first, otherwise parameterless construction, deferred property metadata and the direct
        /// write handler, with OriginatingResolver set in either case.
        /// </summary>
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption> Create_Apci_GroupCaption(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_GroupCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, Type.EmptyTypes, modifiers: null),
                    SerializeHandler = Apci_GroupCaptionSerializeHandler
                };

                // As with the other types, NumberHandling is cleared after creation so the options
                // decide how GroupCode and Language numbers are read and written.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }


        /// <summary>
        /// Builds the descriptors for GroupCode, Language and GroupCaption in that order. The order
        /// must stay aligned with Apci_GroupCaptionSerializeHandler.
        /// </summary>
        private static JsonPropertyInfo[] Apci_GroupCaptionPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[3];

            // GroupCode is an int, not a byte like FmiNumber, so it takes the full 32-bit signed
            // range; a GroupCode of 70000 round-trips here, but would not fit a byte member.
            var info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption)obj).GroupCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption)obj).GroupCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GroupCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption).GetProperty("GroupCode", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(int), types: global::System.Array.Empty<Type>(), modifiers: null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            var info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption)obj).Language,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption).GetProperty("Language", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<Type>(), modifiers: null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            // GroupCaption is the string member. As with FmiCaption, its null handling on the
            // metadata path follows the options' defaults.
            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption)obj).GroupCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption)obj).GroupCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GroupCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption).GetProperty("GroupCaption", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<Type>(), modifiers: null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            return properties;
        }
        /// <summary>
        /// Writes GroupCode, Language and GroupCaption in descriptor order. A null instance becomes
        /// JSON null, and a null GroupCaption is written as a null value rather than dropped.
        /// </summary>
        private void Apci_GroupCaptionSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_GroupCaption? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteNumber(PropName_GroupCode, value.GroupCode);
            // Uses the same PropName_Language as the other two handlers, so renaming that field's
            // value changes the Language key for all three types at once.
            writer.WriteNumber(PropName_Language, value.Language);
            writer.WriteString(PropName_GroupCaption, value.GroupCaption);

            writer.WriteEndObject();
        }
        /// <summary>
        /// Cached the same way as Apci_GroupCaption, resolved through Options once and then served
        /// from _Apci_ParameterCodeCaption.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption> Apci_ParameterCodeCaption => _Apci_ParameterCodeCaption ?? (_Apci_ParameterCodeCaption = (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption)));

        /// <summary>
        /// Differs from the other two Create_ methods only in the target type. The converter check,
        /// the deferred initializer capturing options and the OriginatingResolver assignment behave
        /// identically.
        /// </summary>
        private JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption> Create_Apci_ParameterCodeCaption(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_ParameterCodeCaptionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, Type.EmptyTypes, modifiers: null),
                    SerializeHandler = Apci_ParameterCodeCaptionSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }


        /// <summary>
        /// Unlike the other two types, the leading member ParameterCode is a string rather than a
        /// number, so two of the three descriptors are string-typed and only Language stays a byte.
        /// </summary>
        private static JsonPropertyInfo[] Apci_ParameterCodeCaptionPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[3];

            // ParameterCode is read and written as a JSON string. A numeric JSON value for it
            // would not be accepted by the default string handling.
            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption)obj).ParameterCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption)obj).ParameterCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ParameterCode",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption).GetProperty("ParameterCode", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<Type>(), modifiers: null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

            var info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption)obj).Language,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption)obj).Language = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Language",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption).GetProperty("Language", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(byte), types: global::System.Array.Empty<Type>(), modifiers: null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            // Text is the caption member for this type, occupying slot 2 just as FmiCaption and
            // GroupCaption do in their arrays.
            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption)obj).Text,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption)obj).Text = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Text",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption).GetProperty("Text", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, returnType: typeof(string), types: global::System.Array.Empty<Type>(), modifiers: null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            return properties;
        }
        /// <summary>
        /// Writes ParameterCode, Language and Text, with both strings going through WriteString.
        /// For example, ParameterCode "P1", Language 2 and Text null give one object holding "P1",
        /// 2 and null, with no key omitted.
        /// </summary>
        private void Apci_ParameterCodeCaptionSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeCaption? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // ParameterCode is written as a string value here, where the other handlers write
            // their first member with WriteNumber.
            writer.WriteString(PropName_ParameterCode, value.ParameterCode);
            writer.WriteNumber(PropName_Language, value.Language);
            writer.WriteString(PropName_Text, value.Text);

            writer.WriteEndObject();
        }
        /// <summary>
        /// Resolved on first read through Options.GetTypeInfo and cached in
        /// _Apci_ParameterCodeDescription. The cast expects the options to return metadata typed
        /// for Apci_ParameterCodeDescription and throws InvalidCastException otherwise.
        /// </summary>
        public JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription> Apci_ParameterCodeDescription => _Apci_ParameterCodeDescription ?? (_Apci_ParameterCodeDescription = (JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCodeDescription)));

    }
}
#pragma warning restore CS8669
