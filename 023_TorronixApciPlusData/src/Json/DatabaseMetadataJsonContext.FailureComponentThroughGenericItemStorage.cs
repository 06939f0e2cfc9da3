/*
 * Maps entity types to JSON for System.Text.Json and exposes cached contracts for them on a
 * JsonSerializerContext. Each public contract property asks Options.GetTypeInfo for the type's
 * JsonTypeInfo on first read and keeps it in a field for later reads. A Create_ method builds that
 * contract in one of two ways: it takes a converter-based contract when one is found for the
 * options, or it assembles object metadata from a parameterless constructor, a PropInit property
 * list and a SerializeHandler. The PropInit lists carry getters and setters for reading and
 * general writing. The SerializeHandlers write the same fields straight to a Utf8JsonWriter, using
 * the PropName_ fields for the keys.
 */
#region Using Directives

using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;

#endregion

namespace Torronix.ApciPlus.Data.Json
{
    internal partial class DatabaseMetadataJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the four property descriptors for ExecutionStatus: Id, DiagnosticObjectId,
        /// CaptionId and DefaultCaption. Deserialization uses them, and so does any serialization
        /// that does not take the direct handler below. Their array order matches the order in
        /// which ExecutionStatusSerializeHandler writes them.
        /// </summary>
        private static JsonPropertyInfo[] ExecutionStatusPropInit(JsonSerializerOptions options)
        {
            // The array size must equal the number of descriptors filled in below. A larger size
            // would leave null slots, and a smaller one would throw IndexOutOfRangeException at
            // the last assignment.
            var properties = new JsonPropertyInfo[4];
            // Id is a byte, so a JSON number outside 0 to 255 cannot be read into it. Converter is
            // null, so the options' default byte converter is used. NumberHandling is null, so a
            // quoted number such as "5" is accepted only if the options' own number handling
            // allows it.
            var info0 = new JsonPropertyInfoValues<byte>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(ExecutionStatus),
                Converter = null,
                Getter = static obj => ((ExecutionStatus)obj).Id,
                Setter = static (obj, value) =>
                {
                    ((ExecutionStatus)obj).Id = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "Id",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(ExecutionStatus).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            // CreatePropertyInfo binds the descriptor to these options. The
            // AttributeProviderFactory lambda above defers the reflection lookup of the property,
            // by name, return type and an empty index list, until the attribute provider is
            // actually requested.
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
            // DiagnosticObjectId is a nullable string. IgnoreCondition is null, so whether a null
            // value is skipped depends on the options' DefaultIgnoreCondition when this metadata
            // path is used.
            var info1 = new JsonPropertyInfoValues<string?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(ExecutionStatus),
                Converter = null,
                Getter = static obj => ((ExecutionStatus)obj).DiagnosticObjectId,
                Setter = static (obj, value) =>
                {
                    ((ExecutionStatus)obj).DiagnosticObjectId = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "DiagnosticObjectId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(ExecutionStatus).GetProperty("DiagnosticObjectId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Each descriptor goes into the slot matching its position. Index 1 here sits between
            // Id and CaptionId in both the metadata and the direct writer.
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
            // CaptionId is a uint. Negative numbers, or numbers above 4294967295, cannot be read
            // into it with the default converter.
            var info2 = new JsonPropertyInfoValues<uint>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(ExecutionStatus),
                Converter = null,
                Getter = static obj => ((ExecutionStatus)obj).CaptionId,
                Setter = static (obj, value) =>
                {
                    ((ExecutionStatus)obj).CaptionId = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(ExecutionStatus).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Slot 2 holds CaptionId, so slot 3 is the only slot left for DefaultCaption.
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
            // DefaultCaption is a nullable string. It is configured like DiagnosticObjectId, with
            // no per-property converter, ignore condition or custom JSON name.
            var info3 = new JsonPropertyInfoValues<string?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(ExecutionStatus),
                Converter = null,
                Getter = static obj => ((ExecutionStatus)obj).DefaultCaption,
                Setter = static (obj, value) =>
                {
                    ((ExecutionStatus)obj).DefaultCaption = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(ExecutionStatus).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // All four slots are now filled, which matches the array size of 4 chosen at the top.
            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);
            return properties;
        }

        /// <summary>
        /// Writes ExecutionStatus directly with Utf8JsonWriter. It bypasses the property
        /// descriptors, so ignore conditions and per-property settings from the metadata are not
        /// consulted here. If ExecutionStatus gains or loses a serialized property, this handler
        /// and ExecutionStatusPropInit both need the same change.
        /// </summary>
        private void ExecutionStatusSerializeHandler(Utf8JsonWriter writer, ExecutionStatus? value)
        {
            // A null instance becomes the JSON literal null rather than an empty object. The
            // method then returns, so no start or end object token is written.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // The object is always written with all four members in this fixed order. For example,
            // Id 3 and CaptionId 17 become two numeric members, and the string members fall
            // between and after them.
            writer.WriteStartObject();
            // Id and CaptionId are written with WriteNumber, so they appear as JSON numbers, never
            // as quoted strings, on this path.
            writer.WriteNumber(PropName_Id, value.Id);
            // When DiagnosticObjectId is null, WriteString emits a JSON null for the member rather
            // than leaving the member out. DefaultCaption below behaves the same way.
            writer.WriteString(PropName_DiagnosticObjectId, value.DiagnosticObjectId);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// the <see cref="FailureComponent"/> type.
        /// </summary>
        public JsonTypeInfo<FailureComponent> FailureComponent
        {
            // On first read this asks Options for the FailureComponent contract and casts it to
            // the generic form. The ??= stores the result in _FailureComponent, so later reads
            // return the cached instance without another lookup.
            get => _FailureComponent ??= (JsonTypeInfo<FailureComponent>)Options.GetTypeInfo(typeof(FailureComponent));
        }

        /// <summary>
        /// Produces the FailureComponent contract for the given options. When no converter-based
        /// contract is found, it describes FailureComponent as an object built from its
        /// parameterless constructor, with three members.
        /// </summary>
        private JsonTypeInfo<FailureComponent> Create_FailureComponent(JsonSerializerOptions options)
        {
            // If TryGetTypeInfoForRuntimeCustomConverter succeeds, its contract is used as it is
            // and the object metadata below is never built. Only the resolver assignment at the
            // end still applies to it.
            if (!TryGetTypeInfoForRuntimeCustomConverter<FailureComponent>(options, out JsonTypeInfo<FailureComponent> jsonTypeInfo))
            {
                // PropertyMetadataInitializer ignores its lambda argument and captures the options
                // passed to this method. The property list is therefore built against those
                // options, and only when the metadata is first initialized. SerializeHandler
                // supplies the direct writer that serialization can use.
                var objectInfo = new JsonObjectInfoValues<FailureComponent>()
                {
                    ObjectCreator = static () => new FailureComponent(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => FailureComponentPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(FailureComponent).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = FailureComponentSerializeHandler
                };

                // CreateObjectInfo combines the creator, the property initializer and the handler
                // into one JsonTypeInfo for these options.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<FailureComponent>(options, objectInfo);
                // Setting NumberHandling to null leaves FailureComponent without its own
                // number-handling setting. Its uint member therefore follows the options' setting.
                jsonTypeInfo.NumberHandling = (JsonNumberHandling?)null;
            }

            // Both branches reach this line, so the contract records this context as its
            // originating resolver whether it came from a converter or from object metadata.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes the three FailureComponent members: DiagnosticObjectId, CaptionId and
        /// DefaultCaption. They are the same as ExecutionStatus's members without Id, and they are
        /// listed in the same order that FailureComponentSerializeHandler writes them.
        /// </summary>
        private static JsonPropertyInfo[] FailureComponentPropInit(JsonSerializerOptions options)
        {
            // Three slots, one for each descriptor assigned below.
            var properties = new JsonPropertyInfo[3];
            // DiagnosticObjectId is a nullable string. Its getter and setter cast the object to
            // FailureComponent, so they work only on instances of that type.
            var info0 = new JsonPropertyInfoValues<string?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(FailureComponent),
                Converter = null,
                Getter = static obj => ((FailureComponent)obj).DiagnosticObjectId,
                Setter = static (obj, value) =>
                {
                    ((FailureComponent)obj).DiagnosticObjectId = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "DiagnosticObjectId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(FailureComponent).GetProperty("DiagnosticObjectId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
            // CaptionId is a uint, read and written through the default converter, since Converter
            // is null.
            var info1 = new JsonPropertyInfoValues<uint>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(FailureComponent),
                Converter = null,
                Getter = static obj => ((FailureComponent)obj).CaptionId,
                Setter = static (obj, value) =>
                {
                    ((FailureComponent)obj).CaptionId = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(FailureComponent).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
            // DefaultCaption is the last slot, index 2, which fills the three-slot array.
            var info2 = new JsonPropertyInfoValues<string?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(FailureComponent),
                Converter = null,
                Getter = static obj => ((FailureComponent)obj).DefaultCaption,
                Setter = static (obj, value) =>
                {
                    ((FailureComponent)obj).DefaultCaption = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(FailureComponent).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
            return properties;
        }

        /// <summary>
        /// Writes a FailureComponent as an object with three members in a fixed order. Like the
        /// other handlers in this context, it must be kept in step with the matching PropInit by
        /// hand.
        /// </summary>
        private void FailureComponentSerializeHandler(Utf8JsonWriter writer, FailureComponent? value)
        {
            // A null FailureComponent is written as the JSON null literal, and nothing else is
            // written.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // The string members come out as JSON null when they are null. CaptionId is always
            // written as a number.
            writer.WriteStartObject();
            writer.WriteString(PropName_DiagnosticObjectId, value.DiagnosticObjectId);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// the <see cref="FailureTypeByte"/> type.
        /// </summary>
        public JsonTypeInfo<FailureTypeByte> FailureTypeByte
        {
            // Caches the FailureTypeByte contract in _FailureTypeByte. The first read resolves it
            // through Options.GetTypeInfo, and later reads reuse the stored instance.
            get => _FailureTypeByte ??= (JsonTypeInfo<FailureTypeByte>)Options.GetTypeInfo(typeof(FailureTypeByte));
        }

        /// <summary>
        /// Builds the FailureTypeByte contract in the same way as Create_FailureComponent. It uses
        /// a parameterless constructor, and its property list is Value, CaptionId and
        /// DefaultCaption.
        /// </summary>
        private JsonTypeInfo<FailureTypeByte> Create_FailureTypeByte(JsonSerializerOptions options)
        {
            // A converter-based contract found for the options takes precedence, and in that case
            // none of the object metadata below is built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<FailureTypeByte>(options, out JsonTypeInfo<FailureTypeByte> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<FailureTypeByte>()
                {
                    ObjectCreator = static () => new FailureTypeByte(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => FailureTypeBytePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(FailureTypeByte).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = FailureTypeByteSerializeHandler
                };

                // Combines the FailureTypeByte creator, the lazily built property list and the
                // direct handler into one contract for these options.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<FailureTypeByte>(options, objectInfo);
                jsonTypeInfo.NumberHandling = (JsonNumberHandling?)null;
            }

            // Both the converter branch and the metadata branch record this context as the
            // contract's originating resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lists the three FailureTypeByte members. Value comes first, and this order matches
        /// FailureTypeByteSerializeHandler.
        /// </summary>
        private static JsonPropertyInfo[] FailureTypeBytePropInit(JsonSerializerOptions options)
        {
            // The size of 3 must match the three descriptors assigned below.
            var properties = new JsonPropertyInfo[3];
            // Value is a byte, so the same rule as ExecutionStatus.Id applies. Only numbers from 0
            // to 255 can be read into it, and quoted numbers depend on the options' number
            // handling.
            var info0 = new JsonPropertyInfoValues<byte>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(FailureTypeByte),
                Converter = null,
                Getter = static obj => ((FailureTypeByte)obj).Value,
                Setter = static (obj, value) =>
                {
                    ((FailureTypeByte)obj).Value = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "Value",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(FailureTypeByte).GetProperty("Value", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
            // CaptionId is a uint, described the same way as in the other two types.
            var info1 = new JsonPropertyInfoValues<uint>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(FailureTypeByte),
                Converter = null,
                Getter = static obj => ((FailureTypeByte)obj).CaptionId,
                Setter = static (obj, value) =>
                {
                    ((FailureTypeByte)obj).CaptionId = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(FailureTypeByte).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(uint), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
            var info2 = new JsonPropertyInfoValues<string?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(FailureTypeByte),
                Converter = null,
                Getter = static obj => ((FailureTypeByte)obj).DefaultCaption,
                Setter = static (obj, value) =>
                {
                    ((FailureTypeByte)obj).DefaultCaption = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(FailureTypeByte).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
            return properties;
        }

        /// <summary>
        /// Writes FailureTypeByte with Value, CaptionId and DefaultCaption in that order. A null
        /// instance becomes the JSON literal null.
        /// </summary>
        private void FailureTypeByteSerializeHandler(Utf8JsonWriter writer, FailureTypeByte? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // Value and CaptionId are both written as JSON numbers. A Value of 0 is still written,
            // because this path applies no ignore conditions.
            writer.WriteNumber(PropName_Value, value.Value);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// the <see cref="Formula"/> type.
        /// </summary>
        public JsonTypeInfo<Formula> Formula
        {
            // The first read resolves the Formula contract through Options.GetTypeInfo and stores
            // it in _Formula. Later reads return the cached contract.
            get => _Formula ??= (JsonTypeInfo<Formula>)Options.GetTypeInfo(typeof(Formula));
        }

        /// <summary>
        /// Builds the Formula contract, using a converter-based contract if one is found. Otherwise
        /// it describes Formula as an object created with new Formula() and filled through three
        /// string setters.
        /// </summary>
        private JsonTypeInfo<Formula> Create_Formula(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<Formula>(options, out JsonTypeInfo<Formula> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<Formula>()
                {
                    ObjectCreator = static () => new Formula(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => FormulaPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(Formula).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = FormulaSerializeHandler
                };

                // Creates the Formula object contract from the values above. The property list is
                // still deferred until the metadata is first initialized.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Formula>(options, objectInfo);
                jsonTypeInfo.NumberHandling = (JsonNumberHandling?)null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes Formula's three members, GlobalId, Expression and Category. All three are
        /// nullable strings, so the options' number handling never affects them.
        /// </summary>
        private static JsonPropertyInfo[] FormulaPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[3];
            // GlobalId is read and written as a JSON string. A JSON null sets the property to
            // null.
            var info0 = new JsonPropertyInfoValues<string?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Formula),
                Converter = null,
                Getter = static obj => ((Formula)obj).GlobalId,
                Setter = static (obj, value) =>
                {
                    ((Formula)obj).GlobalId = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "GlobalId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Formula).GetProperty("GlobalId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
            // Expression is stored as the raw string from JSON. Nothing here parses or checks its
            // content.
            var info1 = new JsonPropertyInfoValues<string?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Formula),
                Converter = null,
                Getter = static obj => ((Formula)obj).Expression,
                Setter = static (obj, value) =>
                {
                    ((Formula)obj).Expression = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "Expression",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Formula).GetProperty("Expression", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
            var info2 = new JsonPropertyInfoValues<string?>()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Formula),
                Converter = null,
                Getter = static obj => ((Formula)obj).Category,
                Setter = static (obj, value) =>
                {
                    ((Formula)obj).Category = value;
                },
                IgnoreCondition = (JsonIgnoreCondition?)null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = (JsonNumberHandling?)null,
                PropertyName = "Category",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(Formula).GetProperty("Category", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
            return properties;
        }

        /// <summary>
        /// Writes Formula as an object with GlobalId, Expression and Category in that order. Null
        /// members are written as JSON null.
        /// </summary>
        private void FormulaSerializeHandler(Utf8JsonWriter writer, Formula? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Every member is written with WriteString, so Formula's JSON never contains numbers.
            // For example, an instance with only Category set produces two null members followed
            // by the Category string.
            writer.WriteStartObject();
            writer.WriteString(PropName_GlobalId, value.GlobalId);
            writer.WriteString(PropName_Expression, value.Expression);
            writer.WriteString(PropName_Category, value.Category);
            writer.WriteEndObject();
        }
        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for
        /// the <see cref="GenericItemStorage"/> type.
        /// </summary>
        public JsonTypeInfo<GenericItemStorage> GenericItemStorage
        {
            // Returns the GenericItemStorage contract. It resolves through Options.GetTypeInfo on
            // the first read and caches the result in _GenericItemStorage for later reads.
            get => _GenericItemStorage ??= (JsonTypeInfo<GenericItemStorage>)Options.GetTypeInfo(typeof(GenericItemStorage));
        }
    }
}
