/*
 * Supplies System.Text.Json serialization metadata for three wrapper types: Apci_Mid,
 * Apci_MIDCaption and Apci_ParameterCode. Each Create_ method first asks the context's helper for
 * existing type info. Only when the helper returns none does it build object metadata from three
 * parts: a parameterless-constructor factory, a property initializer that runs when property
 * metadata is first needed, and a handler that writes the object straight to a Utf8JsonWriter. The
 * property initializers describe each public property with typed getter and setter delegates. The
 * public properties at the end cache the type info per context instance, resolving it through
 * Options.
 */
using System;
using Torronix.ApciPlus.Data.Json;

namespace Torronix.ApciPlus.Data
{
    namespace Json
    {

        internal partial class Tea2DatabaseMetadataJsonContext : System.Text.Json.Serialization.JsonSerializerContext
        {
            /// <summary>
            /// Builds the JsonTypeInfo for Apci_Mid. The options' resolver calls this when that
            /// type is first requested, and the result is stamped as coming from this context.
            /// </summary>
            private System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid> Create_Apci_Mid(global::System.Text.Json.JsonSerializerOptions options)
            {
                // When the helper supplies type info, that result is used as it stands. Only the
                // stamping with this context below still applies to it.
                if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid> jsonTypeInfo))
                {
                    // The three delegates here are stored, not run now. The constructor and
                    // attribute lookups happen only when the serializer first asks for them.
                    var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid>
                    {
                        // Deserialization depends on this: every object is created empty through
                        // the parameterless constructor, and its properties are then filled
                        // through the setters declared in Apci_MidPropInit.
                        ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid(),
                        PropertyMetadataInitializer = _ => Apci_MidPropInit(options),
                        ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                        SerializeHandler = Apci_MidSerializeHandler
                    };

                    // CreateObjectInfo binds the values to these options, so a type info built
                    // here belongs to the options instance it was given.
                    jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                    // A null NumberHandling sets no type-level override. Number reading and
                    // writing then follow the options and per-property settings, which are also
                    // left at default below.
                    jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
                }

                // The resolver is set in both branches, so type info obtained from the helper is
                // also stamped as originating from this context.
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }

            /// <summary>
            /// Describes the three Apci_Mid properties for the metadata path. The array order sets
            /// the order in which that path sees them.
            /// </summary>
            private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_MidPropInit(global::System.Text.Json.JsonSerializerOptions options)
            {
                // The array length must equal the number of infos assigned below. A slot left
                // unset would be null in the returned metadata.
                var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

                // MidNumber is declared as byte, so JSON values outside 0 to 255 cannot be stored
                // by this setter. For example, 300 does not fit and is not accepted as a byte.
                var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid)obj).MidNumber,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid)obj).MidNumber = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "MidNumber",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid).GetProperty("MidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
                };
                // Converter is null, so the property uses the converter the options resolve for
                // byte. JsonPropertyName is null, so the JSON name is derived from PropertyName
                // under the options' naming policy.
                properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

                // FunctionGroup is a signed short, so negative values round-trip. For example, -5
                // is read into the setter as -5, whereas MidNumber and SIDGroup cannot hold
                // negatives.
                var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<short>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid)obj).FunctionGroup,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid)obj).FunctionGroup = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "FunctionGroup",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid).GetProperty("FunctionGroup", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(short), global::System.Array.Empty<global::System.Type>(), null),
                };
                properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

                // SIDGroup mirrors MidNumber: a byte property with default handling, found by name
                // and byte type when its attributes are requested.
                var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid)obj).SIDGroup,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid)obj).SIDGroup = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "SIDGroup",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid).GetProperty("SIDGroup", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
                };
                properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

                return properties;
            }

            /// <summary>
            /// Writes an Apci_Mid directly without going through property metadata. The names and
            /// write order here must match the three properties declared in Apci_MidPropInit, or
            /// the two paths would emit different JSON.
            /// </summary>
            private void Apci_MidSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Mid? value)
            {
                // A null reference becomes the JSON literal null rather than an empty object, so
                // readers can tell a missing entry from one with zeroed fields.
                if (value == null)
                {
                    writer.WriteNullValue();
                    return;
                }

                // Each number is written with its own type's WriteNumber overload. A MidNumber of
                // 200 is written as 200 and a FunctionGroup of -5 as -5, with no quoting.
                writer.WriteStartObject();
                writer.WriteNumber(PropName_MidNumber, value.MidNumber);
                writer.WriteNumber(PropName_FunctionGroup, value.FunctionGroup);
                writer.WriteNumber(PropName_SIDGroup, value.SIDGroup);
                writer.WriteEndObject();
            }

            /// <summary>
            /// Same construction as Create_Apci_Mid, applied to Apci_MIDCaption. Its own property
            /// initializer and serialize handler are wired in.
            /// </summary>
            private System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption> Create_Apci_MIDCaption(global::System.Text.Json.JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption> jsonTypeInfo))
                {
                    var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>
                    {
                        ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption(),
                        PropertyMetadataInitializer = _ => Apci_MIDCaptionPropInit(options),
                        ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                        SerializeHandler = Apci_MIDCaptionSerializeHandler
                    };

                    jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                    jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
                }

                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }

            /// <summary>
            /// Apci_MIDCaption shares the byte MidNumber with Apci_Mid but adds two int identifiers
            /// in place of Apci_Mid's group fields.
            /// </summary>
            private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] Apci_MIDCaptionPropInit(global::System.Text.Json.JsonSerializerOptions options)
            {
                var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

                var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption)obj).MidNumber,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption)obj).MidNumber = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "MidNumber",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption).GetProperty("MidNumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
                };
                properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

                // ProductId is a 32-bit int, so JSON values beyond the int range cannot be read
                // into it.
                var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption)obj).ProductId,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption)obj).ProductId = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "ProductId",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption).GetProperty("ProductId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
                };
                properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

                var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<int>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption),
                    Converter = null,
                    Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption)obj).CaptionId,
                    Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption)obj).CaptionId = value,
                    IgnoreCondition = default,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = default,
                    PropertyName = "CaptionId",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(int), global::System.Array.Empty<global::System.Type>(), null),
                };
                properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

                return properties;
            }

            /// <summary>
            /// Writes MidNumber, ProductId and CaptionId in that fixed order. MidNumber reuses the
            /// same PropName_MidNumber name value that the Apci_Mid handler writes, so both types
            /// emit that field under one name.
            /// </summary>
            private void Apci_MIDCaptionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption? value)
            {
                if (value == null)
                {
                    writer.WriteNullValue();
                    return;
                }

                // The start and end object calls must stay paired around the three writes, or the
                // writer is left inside an unclosed object.
                writer.WriteStartObject();
                writer.WriteNumber(PropName_MidNumber, value.MidNumber);
                writer.WriteNumber(PropName_ProductId, value.ProductId);
                writer.WriteNumber(PropName_CaptionId, value.CaptionId);
                writer.WriteEndObject();
            }

            /// <summary>
            /// Same construction for Apci_ParameterCode, wired to Apci_ParameterCodePropInit and
            /// Apci_ParameterCodeSerializeHandler.
            /// </summary>
            private System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode> Create_Apci_ParameterCode(global::System.Text.Json.JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode> jsonTypeInfo))
                {
                    var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>
                    {
                        ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode(),
                        PropertyMetadataInitializer = _ => Apci_ParameterCodePropInit(options),
                        ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                        SerializeHandler = Apci_ParameterCodeSerializeHandler
                    };

                    // As with the other types, property metadata is not built here.
                    // Apci_ParameterCodePropInit runs only when the serializer first needs the
                    // property list.
                    jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                    jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
                }

                // Stamping happens even when the helper supplied the type info, matching the other
                // two Create_ methods.
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }

            /// <summary>
            /// The first read asks Options for the type info and stores it in _Apci_MIDCaption.
            /// Later reads return the stored instance without another lookup. The cast is valid
            /// because GetTypeInfo is called with the same type the generic argument names.
            /// </summary>
            public System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption> Apci_MIDCaption => _Apci_MIDCaption ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_MIDCaption));

            /// <summary>
            /// The Apci_ParameterCode accessor caches the same way in _Apci_ParameterCode. Once
            /// set, that field is never reassigned by this accessor.
            /// </summary>
            public System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode> Apci_ParameterCode => _Apci_ParameterCode ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_ParameterCode));
        }
    }
}
