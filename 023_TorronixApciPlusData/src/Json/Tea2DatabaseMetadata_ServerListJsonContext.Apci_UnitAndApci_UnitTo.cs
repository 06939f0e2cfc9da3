/*
 * Supplies System.Text.Json metadata for two record types, Apci_Unit and Apci_UnitTo, as part of a
 * partial JsonSerializerContext. For each type, a Create_ method either takes a type info built
 * around a custom converter registered on the options, or builds object metadata. That metadata
 * has a PropInit method that lists the properties only when they are first needed, and a
 * SerializeHandler that writes the object straight to a Utf8JsonWriter. Reading relies on the
 * PropInit getters, setters and names, while the handlers write the same properties in the same
 * order using the PropName_ values. A property added to only one of the two paths makes written
 * and read JSON disagree.
 */
using Torronix.ApciPlus.Data.ApciWrapper;
using System;
using System.Buffers;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Torronix.ApciPlus.Data.Json
{
    internal partial class Tea2DatabaseMetadata_ServerListJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Returns the Apci_Unit metadata bound to the given options. Both branches end by marking
        /// this context as the originating resolver, so callers get the same shape of result
        /// whether or not a converter took over.
        /// </summary>
        private JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit> Create_Apci_Unit(JsonSerializerOptions options)
        {
            // The converter check runs first so that a converter placed on the options overrides
            // the fixed property layout below; when it succeeds, none of the object metadata here
            // is built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit> jsonTypeInfo))
            {
                // No parameterized constructor is given, so reading creates an empty Apci_Unit
                // through the parameterless constructor and then fills it through the property
                // setters. The initializer lambda captures options and ignores its own argument,
                // so the property array is only built when the metadata is first asked for
                // properties. The constructor attribute factory finds the public or non-public
                // parameterless instance constructor by reflection.
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_UnitPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = (() => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit).GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null)),
                    SerializeHandler = Apci_UnitSerializeHandler
                };

                // Combines the options with the values above into a typed JsonTypeInfo; the
                // handler and creator stay attached to it.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit>(options, objectInfo);
                // A null NumberHandling sets no type-level override, leaving number handling to
                // what the options and properties specify.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set after the if so that a converter-based info also reports this context as the
            // resolver that produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds the five property descriptors for Apci_Unit, all of type byte, in the order
        /// QuantityCode, UnitCode, UnitGroup, DefaultUnit, Visible. This is the same order
        /// Apci_UnitSerializeHandler writes them. Each getter and setter casts its object argument
        /// to Apci_Unit, so passing another type throws InvalidCastException.
        /// </summary>
        private static JsonPropertyInfo[] Apci_UnitPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[5];

            // Converter and IgnoreCondition are null, so the options decide the byte converter and
            // when the property is skipped. PropertyName is the JSON key matched on reading. The
            // attribute lookup searches by name and by type byte, so renaming the property or
            // changing its type makes that lookup find nothing.
            var info0 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit)obj).QuantityCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit)obj).QuantityCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "QuantityCode",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit).GetProperty("QuantityCode", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Because the value type is byte, a JSON number outside 0 to 255, a fraction or a
            // negative value fails to read instead of being truncated.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info0);

            var info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit)obj).UnitCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit)obj).UnitCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "UnitCode",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit).GetProperty("UnitCode", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Same byte pattern as QuantityCode, at index 1.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            var info2 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit)obj).UnitGroup,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit)obj).UnitGroup = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "UnitGroup",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit).GetProperty("UnitGroup", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            // UnitGroup is stored at index 2, matching the third write in the handler.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info2);

            var info3 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit)obj).DefaultUnit,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit)obj).DefaultUnit = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DefaultUnit",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit).GetProperty("DefaultUnit", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            // DefaultUnit is a byte number rather than a JSON boolean, so it is read and written
            // as a number.
            properties[3] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info3);

            var info4 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit)obj).Visible,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit)obj).Visible = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Visible",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit).GetProperty("Visible", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Visible is also a byte, so JSON carries a number here, not true or false, and a
            // boolean in the input fails to read.
            properties[4] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info4);

            // The returned array must stay fully populated; its length of five matches the five
            // assignments above.
            return properties;
        }

        /// <summary>
        /// Writes an Apci_Unit without consulting the property metadata, using the PropName_ names
        /// and the object's current values. For example, values 3, 7, 1, 0 and 1 come out as one
        /// object holding those five numbers in that order.
        /// </summary>
        private void Apci_UnitSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_Unit value)
        {
            if (value == null)
            {
                // A null instance becomes a JSON null rather than an empty object.
                writer.WriteNullValue();
                // Returning here keeps the null case from opening an object that would never be
                // closed.
                return;
            }

            // Must pair with the WriteEndObject call at the end; an unbalanced writer leaves the
            // JSON incomplete.
            writer.WriteStartObject();

            // Each byte is written as a plain JSON integer, e.g. 200 becomes 200.
            writer.WriteNumber(PropName_QuantityCode, value.QuantityCode);
            writer.WriteNumber(PropName_UnitCode, value.UnitCode);
            writer.WriteNumber(PropName_UnitGroup, value.UnitGroup);
            writer.WriteNumber(PropName_DefaultUnit, value.DefaultUnit);
            writer.WriteNumber(PropName_Visible, value.Visible);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Fetches the Apci_UnitTo metadata through Options on first use and keeps it in
        /// _Apci_UnitTo. Because ??= is not atomic, two threads arriving together may each look it
        /// up, and the last assignment is kept.
        /// </summary>
        public JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo> Apci_UnitTo => _Apci_UnitTo ??= (JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>)Options.GetTypeInfo(typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo));

        /// <summary>
        /// Follows the same steps as Create_Apci_Unit, for Apci_UnitTo: the converter check first,
        /// object metadata otherwise, and OriginatingResolver set on both paths.
        /// </summary>
        private JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo> Create_Apci_UnitTo(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo> jsonTypeInfo))
            {
                // Reading also uses the parameterless constructor followed by setters. The
                // eight-property array is deferred in the same way through the captured options.
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Apci_UnitToPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = (() => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo).GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null)),
                    SerializeHandler = Apci_UnitToSerializeHandler
                };

                // Joins the options with the values above into the typed Apci_UnitTo info.
                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo>(options, objectInfo);
                // Leaves number handling for this type to the options and properties, with no
                // type-level override.
                jsonTypeInfo.NumberHandling = null;
            }

            // Marks this context on both branches, including a converter-based result.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds the eight Apci_UnitTo descriptors in handler order. QuantityCode, UnitCode,
        /// UnitToCode and Invert are byte, DeltaNumberOfDecimals is short, and PreOffset,
        /// Resolution and Offset are float. In each entry, the generic argument, the
        /// CreatePropertyInfo type and the typeof in the attribute lookup must all match the
        /// property's type.
        /// </summary>
        private static JsonPropertyInfo[] Apci_UnitToPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[8];

            var info0 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).QuantityCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).QuantityCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "QuantityCode",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo).GetProperty("QuantityCode", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Index 0 pairs with the first number written by Apci_UnitToSerializeHandler.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info0);

            var info1 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).UnitCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).UnitCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "UnitCode",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo).GetProperty("UnitCode", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            // UnitCode sits at index 1 here, the same position it holds in Apci_Unit.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);

            var info2 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).UnitToCode,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).UnitToCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "UnitToCode",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo).GetProperty("UnitToCode", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            // UnitToCode is a byte, so values above 255 or below 0 fail to read.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info2);

            // Unlike the byte fields, this short accepts negative values, anywhere from -32768 to
            // 32767, so a JSON value such as -2 reads without error.
            var info3 = new JsonPropertyInfoValues<short>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).DeltaNumberOfDecimals,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).DeltaNumberOfDecimals = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DeltaNumberOfDecimals",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo).GetProperty("DeltaNumberOfDecimals", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(short), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Stored at index 3, matching the fourth write in the handler.
            properties[3] = JsonMetadataServices.CreatePropertyInfo<short>(options, info3);

            var info4 = new JsonPropertyInfoValues<byte>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).Invert,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).Invert = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Invert",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo).GetProperty("Invert", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(byte), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Invert is a byte number, not a JSON boolean, so true or false in the input fails to
            // read.
            properties[4] = JsonMetadataServices.CreatePropertyInfo<byte>(options, info4);

            // A float holds about seven significant digits, so a JSON value with more precision is
            // rounded to the nearest float when read.
            var info5 = new JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).PreOffset,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).PreOffset = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PreOffset",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo).GetProperty("PreOffset", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(float), global::System.Array.Empty<global::System.Type>(), null),
            };
            // PreOffset occupies index 5, the sixth entry written.
            properties[5] = JsonMetadataServices.CreatePropertyInfo<float>(options, info5);

            var info6 = new JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).Resolution,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).Resolution = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Resolution",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo).GetProperty("Resolution", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(float), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Resolution is a float like PreOffset and follows the same rounding on read.
            properties[6] = JsonMetadataServices.CreatePropertyInfo<float>(options, info6);

            var info7 = new JsonPropertyInfoValues<float>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).Offset,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo)obj).Offset = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Offset",
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo).GetProperty("Offset", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(float), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Offset is the last of the eight entries, matching the array length set above.
            properties[7] = JsonMetadataServices.CreatePropertyInfo<float>(options, info7);

            // All eight slots are assigned before the array is returned.
            return properties;
        }

        /// <summary>
        /// Writes an Apci_UnitTo directly with the PropName_ names, in the same order as
        /// Apci_UnitToPropInit. Bytes and the short are written as integers and the three floats as
        /// JSON numbers. For example, DeltaNumberOfDecimals -2 and Resolution 0.5f come out as -2
        /// and 0.5.
        /// </summary>
        private void Apci_UnitToSerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.ApciWrapper.Apci_UnitTo value)
        {
            if (value == null)
            {
                // A null instance becomes a JSON null instead of an empty object.
                writer.WriteNullValue();
                // Returning here avoids opening an object that would never be closed.
                return;
            }

            // Must pair with the WriteEndObject call below so the written object is complete.
            writer.WriteStartObject();

            writer.WriteNumber(PropName_QuantityCode, value.QuantityCode);
            writer.WriteNumber(PropName_UnitCode, value.UnitCode);
            writer.WriteNumber(PropName_UnitToCode, value.UnitToCode);
            // The short keeps its sign in the output, so -2 is written as -2.
            writer.WriteNumber(PropName_DeltaNumberOfDecimals, value.DeltaNumberOfDecimals);
            writer.WriteNumber(PropName_Invert, value.Invert);
            // Utf8JsonWriter refuses NaN or infinite floats because JSON has no literal for them,
            // so such a PreOffset makes this write throw.
            writer.WriteNumber(PropName_PreOffset, value.PreOffset);
            // Resolution is written as a JSON number in the same way as PreOffset, so a non-finite
            // value also fails here.
            writer.WriteNumber(PropName_Resolution, value.Resolution);
            writer.WriteNumber(PropName_Offset, value.Offset);

            // Closes the object opened above, after all eight values.
            writer.WriteEndObject();
        }
    }
}
