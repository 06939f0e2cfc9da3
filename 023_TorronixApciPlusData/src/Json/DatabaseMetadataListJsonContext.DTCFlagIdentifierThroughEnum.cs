/*
 * Supplies compile-time JSON metadata and direct write paths for DTCFlagIdentifier,
 * DTCImplementationInfoText, DTCStatusFlag and Enum as part of the DatabaseMetadataListJsonContext
 * partial class. The public accessors fetch type info once from Options and cache it in a backing
 * field. The Create_ methods build that info from a parameterless-constructor delegate, a property
 * initializer that runs when the metadata is needed, and a serialize handler, then mark this
 * context as the originating resolver. The property arrays drive reading and metadata-based
 * writing, while the serialize handlers write objects straight to a Utf8JsonWriter. Property order
 * in each array matches the write order in its handler, so both paths give the same member order.
 */
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Torronix.ApciPlus.Data.Json
{
    internal partial class DatabaseMetadataListJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the contract the context hands out for DTCFlagIdentifier. If the options register
        /// a converter for the type, that converter's info is used as it is. Otherwise an object
        /// contract is assembled from the delegates below. Both paths end by setting
        /// OriginatingResolver, so callers get a finished instance either way.
        /// </summary>
        private JsonTypeInfo<DTCFlagIdentifier> Create_DTCFlagIdentifier(JsonSerializerOptions options)
        {
            // A true result means jsonTypeInfo already wraps the converter from options, so the
            // property initializer and serialize handler in this block are never attached to it.
            if (!TryGetTypeInfoForRuntimeCustomConverter<DTCFlagIdentifier>(options, out JsonTypeInfo<DTCFlagIdentifier> jsonTypeInfo))
            {
                // ObjectCreator needs a parameterless constructor, and no constructor parameters
                // are described, so deserialization creates an empty object and fills it through
                // setters. The property initializer ignores its context argument and captures
                // options, so the properties are bound to the same options as the type. The
                // constructor attribute lookup uses reflection over public and non-public instance
                // constructors and runs only when attribute data is requested.
                JsonObjectInfoValues<DTCFlagIdentifier> objectInfo = new JsonObjectInfoValues<DTCFlagIdentifier>
                {
                    ObjectCreator = static () => new DTCFlagIdentifier(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => DTCFlagIdentifierPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(DTCFlagIdentifier).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, Type.EmptyTypes, modifiers: null),
                    SerializeHandler = DTCFlagIdentifierSerializeHandler
                };

                // Combines the values above with options into the final type info; the property
                // array is built later, through the initializer delegate.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<DTCFlagIdentifier>(options, objectInfo);
                // Null means no type-level number handling, so the setting from options applies;
                // every property below also leaves it null.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both the converter path and the generated path, so the info always reports
            // this context as the resolver that produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns descriptors for Id, FieldIdentifierFk and Value, in that order. The array order
        /// is the member order used when writing from metadata, and it matches
        /// DTCFlagIdentifierSerializeHandler. A property added here must be written there at the
        /// same position.
        /// </summary>
        private static JsonPropertyInfo[] DTCFlagIdentifierPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[3];

            // Converter null lets the int converter from options handle the value.
            // JsonPropertyName null means the JSON name is derived from "Id" and any naming policy
            // in options. The getter and setter cast the boxed object to DTCFlagIdentifier, so
            // they throw InvalidCastException for any other type.
            var info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCFlagIdentifier),
                Converter = null,
                Getter = static obj => ((DTCFlagIdentifier)obj).Id,
                Setter = static (obj, value) => ((DTCFlagIdentifier)obj).Id = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCFlagIdentifier).GetProperty(nameof(DTCFlagIdentifier.Id), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, typeof(int), Type.EmptyTypes, modifiers: null)
            };
            // The index fixes this property as the first member; CreatePropertyInfo binds it to
            // the same options as the owning type.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            // Same shape as Id: a public int read and written through its property accessors.
            var info1 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCFlagIdentifier),
                Converter = null,
                Getter = static obj => ((DTCFlagIdentifier)obj).FieldIdentifierFk,
                Setter = static (obj, value) => ((DTCFlagIdentifier)obj).FieldIdentifierFk = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FieldIdentifierFk",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCFlagIdentifier).GetProperty(nameof(DTCFlagIdentifier.FieldIdentifierFk), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, typeof(int), Type.EmptyTypes, modifiers: null)
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<int>(options, info1);

            // The string converter from options handles Value; the getter hands back whatever
            // reference the object holds, including null.
            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCFlagIdentifier),
                Converter = null,
                Getter = static obj => ((DTCFlagIdentifier)obj).Value,
                Setter = static (obj, value) => ((DTCFlagIdentifier)obj).Value = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Value",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCFlagIdentifier).GetProperty(nameof(DTCFlagIdentifier.Value), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, typeof(string), Type.EmptyTypes, modifiers: null)
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            return properties;
        }

        /// <summary>
        /// Fast path that writes a DTCFlagIdentifier without walking the property array. Names come
        /// from the PropName_ fields rather than from the descriptors, so renaming a property means
        /// updating both places.
        /// </summary>
        private void DTCFlagIdentifierSerializeHandler(Utf8JsonWriter writer, DTCFlagIdentifier? value)
        {
            // A null reference is written as the JSON null literal, not as an empty object, and
            // nothing else follows.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // For Id 5, FieldIdentifierFk 12 and Value "A", this writes an object whose three
            // members hold 5, 12 and "A", in that fixed order.
            writer.WriteStartObject();

            var typedValue = value;
            writer.WriteNumber(PropName_Id, typedValue.Id);
            writer.WriteNumber(PropName_FieldIdentifierFk, typedValue.FieldIdentifierFk);
            // WriteString writes the JSON null literal when Value is null, so a missing string
            // does not throw here.
            writer.WriteString(PropName_Value, typedValue.Value);

            writer.WriteEndObject();
        }

        /// <summary>
        /// On first use this asks Options for the info, which is resolved through this context, and
        /// stores it in _DTCImplementationInfoText. Later calls return the stored instance. The
        /// cast to the generic form holds because the info built for this type is a
        /// JsonTypeInfo&lt;DTCImplementationInfoText&gt;.
        /// </summary>
        public JsonTypeInfo<DTCImplementationInfoText> DTCImplementationInfoText => _DTCImplementationInfoText ??= (JsonTypeInfo<DTCImplementationInfoText>)Options.GetTypeInfo(typeof(DTCImplementationInfoText));

        /// <summary>
        /// Same construction as for DTCFlagIdentifier, but the object contract draws on
        /// DTCImplementationInfoTextPropInit and DTCImplementationInfoTextSerializeHandler.
        /// </summary>
        private JsonTypeInfo<DTCImplementationInfoText> Create_DTCImplementationInfoText(JsonSerializerOptions options)
        {
            // A converter registered in options for this type takes precedence over the generated
            // contract below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<DTCImplementationInfoText>(options, out JsonTypeInfo<DTCImplementationInfoText> jsonTypeInfo))
            {
                // A parameterless creator plus setters is the only deserialization route
                // described; no parameterized constructor is offered.
                JsonObjectInfoValues<DTCImplementationInfoText> objectInfo = new JsonObjectInfoValues<DTCImplementationInfoText>
                {
                    ObjectCreator = static () => new DTCImplementationInfoText(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => DTCImplementationInfoTextPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(DTCImplementationInfoText).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, Type.EmptyTypes, modifiers: null),
                    SerializeHandler = DTCImplementationInfoTextSerializeHandler
                };

                // Builds the object info from options and the delegates above.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<DTCImplementationInfoText>(options, objectInfo);
                // Leaves number handling to options.
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks this context as the source on both paths.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Six descriptors, in order: MainSoftwarePartNumberFk (int), DiagnosticObjectIdFk
        /// (string), FailureTypeByte (byte), FieldIdentifierDescription (string), CaptionId (uint)
        /// and DefaultCaption (string). Each generic argument must equal the property's declared
        /// type, because the getter and setter are typed to it and the attribute lookup searches
        /// for that exact type.
        /// </summary>
        private static JsonPropertyInfo[] DTCImplementationInfoTextPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[6];

            var info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCImplementationInfoText),
                Converter = null,
                Getter = static obj => ((DTCImplementationInfoText)obj).MainSoftwarePartNumberFk,
                Setter = static (obj, value) => ((DTCImplementationInfoText)obj).MainSoftwarePartNumberFk = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MainSoftwarePartNumberFk",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCImplementationInfoText).GetProperty(nameof(DTCImplementationInfoText.MainSoftwarePartNumberFk), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, typeof(int), Type.EmptyTypes, modifiers: null)
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            // DiagnosticObjectIdFk is a string even though its neighbour MainSoftwarePartNumberFk
            // is an int, so it is read and written as JSON text, not as a number.
            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCImplementationInfoText),
                Converter = null,
                Getter = static obj => ((DTCImplementationInfoText)obj).DiagnosticObjectIdFk,
                Setter = static (obj, value) => ((DTCImplementationInfoText)obj).DiagnosticObjectIdFk = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DiagnosticObjectIdFk",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCImplementationInfoText).GetProperty(nameof(DTCImplementationInfoText.DiagnosticObjectIdFk), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, typeof(string), Type.EmptyTypes, modifiers: null)
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

            // Byte-typed, so the byte converter from options rejects a JSON number outside 0 to
            // 255 when reading.
            var info2 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCImplementationInfoText),
                Converter = null,
                Getter = static obj => ((DTCImplementationInfoText)obj).FailureTypeByte,
                Setter = static (obj, value) => ((DTCImplementationInfoText)obj).FailureTypeByte = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FailureTypeByte",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCImplementationInfoText).GetProperty(nameof(DTCImplementationInfoText.FailureTypeByte), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, typeof(byte), Type.EmptyTypes, modifiers: null)
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info2);

            var info3 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCImplementationInfoText),
                Converter = null,
                Getter = static obj => ((DTCImplementationInfoText)obj).FieldIdentifierDescription,
                Setter = static (obj, value) => ((DTCImplementationInfoText)obj).FieldIdentifierDescription = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FieldIdentifierDescription",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCImplementationInfoText).GetProperty(nameof(DTCImplementationInfoText.FieldIdentifierDescription), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, typeof(string), Type.EmptyTypes, modifiers: null)
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

            // Unsigned 32-bit, so reading accepts 0 through 4294967295 and rejects negative
            // numbers.
            var info4 = new JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCImplementationInfoText),
                Converter = null,
                Getter = static obj => ((DTCImplementationInfoText)obj).CaptionId,
                Setter = static (obj, value) => ((DTCImplementationInfoText)obj).CaptionId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCImplementationInfoText).GetProperty(nameof(DTCImplementationInfoText.CaptionId), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, typeof(uint), Type.EmptyTypes, modifiers: null)
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo<uint>(options, info4);

            var info5 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCImplementationInfoText),
                Converter = null,
                Getter = static obj => ((DTCImplementationInfoText)obj).DefaultCaption,
                Setter = static (obj, value) => ((DTCImplementationInfoText)obj).DefaultCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCImplementationInfoText).GetProperty(nameof(DTCImplementationInfoText.DefaultCaption), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, typeof(string), Type.EmptyTypes, modifiers: null)
            };
            properties[5] = JsonMetadataServices.CreatePropertyInfo<string>(options, info5);

            return properties;
        }

        /// <summary>
        /// Direct writer for DTCImplementationInfoText; its six writes follow the same order as the
        /// property array.
        /// </summary>
        private void DTCImplementationInfoTextSerializeHandler(Utf8JsonWriter writer, DTCImplementationInfoText? value)
        {
            // Null becomes a single JSON null literal.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            var typedValue = value;
            // Numbers and strings alternate here exactly as in the descriptor array; swapping
            // lines changes the member order in the output.
            writer.WriteNumber(PropName_MainSoftwarePartNumberFk, typedValue.MainSoftwarePartNumberFk);
            writer.WriteString(PropName_DiagnosticObjectIdFk, typedValue.DiagnosticObjectIdFk);
            // The byte is widened and written as a plain number: a FailureTypeByte of 15 appears
            // as 15.
            writer.WriteNumber(PropName_FailureTypeByte, typedValue.FailureTypeByte);
            writer.WriteString(PropName_FieldIdentifierDescription, typedValue.FieldIdentifierDescription);
            // CaptionId goes through an unsigned overload, so a value such as 4000000000 is
            // written unchanged instead of wrapping to a negative number.
            writer.WriteNumber(PropName_CaptionId, typedValue.CaptionId);
            // A null DefaultCaption is written as the JSON null literal.
            writer.WriteString(PropName_DefaultCaption, typedValue.DefaultCaption);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Cached accessor for DTCStatusFlag, filled from Options on first access and reused
        /// afterwards.
        /// </summary>
        public JsonTypeInfo<DTCStatusFlag> DTCStatusFlag => _DTCStatusFlag ??= (JsonTypeInfo<DTCStatusFlag>)Options.GetTypeInfo(typeof(DTCStatusFlag));

        /// <summary>
        /// Same pattern as the other Create_ methods, using DTCStatusFlagPropInit and
        /// DTCStatusFlagSerializeHandler.
        /// </summary>
        private JsonTypeInfo<DTCStatusFlag> Create_DTCStatusFlag(JsonSerializerOptions options)
        {
            // Converter short-circuit, as above.
            if (!TryGetTypeInfoForRuntimeCustomConverter<DTCStatusFlag>(options, out JsonTypeInfo<DTCStatusFlag> jsonTypeInfo))
            {
                // A parameterless creator and setters fill DTCStatusFlag during deserialization.
                JsonObjectInfoValues<DTCStatusFlag> objectInfo = new JsonObjectInfoValues<DTCStatusFlag>
                {
                    ObjectCreator = static () => new DTCStatusFlag(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => DTCStatusFlagPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(DTCStatusFlag).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, Type.EmptyTypes, modifiers: null),
                    SerializeHandler = DTCStatusFlagSerializeHandler
                };

                // Builds the object info from options.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<DTCStatusFlag>(options, objectInfo);
                // Number handling comes from options.
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks this context as the source on both paths.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Three descriptors in order: Bit (byte), CaptionId (uint) and DefaultCaption (string),
        /// matching the write order in DTCStatusFlagSerializeHandler.
        /// </summary>
        private static JsonPropertyInfo[] DTCStatusFlagPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[3];

            // Bit is a byte, so reading accepts only numbers from 0 to 255.
            var info0 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCStatusFlag),
                Converter = null,
                Getter = static obj => ((DTCStatusFlag)obj).Bit,
                Setter = static (obj, value) => ((DTCStatusFlag)obj).Bit = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Bit",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCStatusFlag).GetProperty(nameof(DTCStatusFlag.Bit), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, typeof(byte), Type.EmptyTypes, modifiers: null)
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info0);

            // CaptionId has the same uint range as the property of that name on
            // DTCImplementationInfoText.
            var info1 = new JsonPropertyInfoValues<uint>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCStatusFlag),
                Converter = null,
                Getter = static obj => ((DTCStatusFlag)obj).CaptionId,
                Setter = static (obj, value) => ((DTCStatusFlag)obj).CaptionId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCStatusFlag).GetProperty(nameof(DTCStatusFlag.CaptionId), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, typeof(uint), Type.EmptyTypes, modifiers: null)
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<uint>(options, info1);

            // DefaultCaption may be null on either path.
            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(DTCStatusFlag),
                Converter = null,
                Getter = static obj => ((DTCStatusFlag)obj).DefaultCaption,
                Setter = static (obj, value) => ((DTCStatusFlag)obj).DefaultCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(DTCStatusFlag).GetProperty(nameof(DTCStatusFlag.DefaultCaption), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, typeof(string), Type.EmptyTypes, modifiers: null)
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes a DTCStatusFlag directly, or the JSON null literal when the value is null.
        /// </summary>
        private void DTCStatusFlagSerializeHandler(Utf8JsonWriter writer, DTCStatusFlag? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            var typedValue = value;
            // Bit is written as a number, so a Bit of 3 appears as 3; CaptionId and DefaultCaption
            // follow in descriptor order.
            writer.WriteNumber(PropName_Bit, typedValue.Bit);
            writer.WriteNumber(PropName_CaptionId, typedValue.CaptionId);
            writer.WriteString(PropName_DefaultCaption, typedValue.DefaultCaption);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Here Enum names a constructible type in this program, since the creator below calls new
        /// Enum(), so it is not System.Enum. This accessor caches its info the same way as the
        /// others.
        /// </summary>
        public JsonTypeInfo<Enum> Enum => _Enum ??= (JsonTypeInfo<Enum>)Options.GetTypeInfo(typeof(Enum));

        /// <summary>
        /// Builds the contract for that Enum type: properties come from EnumPropInit and direct
        /// writes from EnumSerializeHandler.
        /// </summary>
        private JsonTypeInfo<Enum> Create_Enum(JsonSerializerOptions options)
        {
            // An Enum converter registered in options replaces the generated contract.
            if (!TryGetTypeInfoForRuntimeCustomConverter<Enum>(options, out JsonTypeInfo<Enum> jsonTypeInfo))
            {
                JsonObjectInfoValues<Enum> objectInfo = new JsonObjectInfoValues<Enum>
                {
                    ObjectCreator = static () => new Enum(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => EnumPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(Enum).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, binder: null, Type.EmptyTypes, modifiers: null),
                    SerializeHandler = EnumSerializeHandler
                };

                // Builds the object info from options and the Enum delegates.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Enum>(options, objectInfo);
                // Number handling comes from options.
                jsonTypeInfo.NumberHandling = null;
            }

            // Stamped on both paths before the info is returned.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
