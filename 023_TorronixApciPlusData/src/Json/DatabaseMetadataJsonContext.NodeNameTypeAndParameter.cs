#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.
#pragma warning disable CS8619 // Nullability of reference types in value doesn't match target type.
#pragma warning disable CS8620 // Argument cannot be used for parameter due to differences in the nullability of reference types.
#pragma warning disable CS8714 // The type cannot be used as type parameter in the generic type or method. Nullability of type argument doesn't match 'notnull' constraint.

namespace Torronix.ApciPlus.Data.Json
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Buffers;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Converters;
    using global::System.Text.Json.Serialization.Metadata;

    internal partial class DatabaseMetadataJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the four property descriptors for NodeNameFamily, in array order: Value,
        /// CaptionId, DefaultCaption, Description. The library calls this lazily through a
        /// PropertyMetadataInitializer and uses the result to read and write the type by metadata.
        /// The array order is the metadata order, so keep it matching
        /// NodeNameFamilySerializeHandler.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] NodeNameFamilyPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array size must equal the number of descriptors filled in below; adding a
            // property means growing this count and adding another index.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

            // Value is a UInt16, so a JSON number outside 0 to 65535, or with a fraction, fails
            // when read instead of being truncated.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.UInt16>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.NodeNameFamily),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.NodeNameFamily)obj).Value,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.NodeNameFamily)obj).Value = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Value",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.NodeNameFamily).GetProperty("Value", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.UInt16), global::System.Array.Empty<global::System.Type>(), null) ,
            };

            // CreatePropertyInfo binds the descriptor to these options, so the result belongs to
            // this one options instance.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            // CaptionId is a UInt32 and accepts 0 to 4294967295 when read.
            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.UInt32>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.NodeNameFamily),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.NodeNameFamily)obj).CaptionId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.NodeNameFamily)obj).CaptionId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.NodeNameFamily).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.UInt32), global::System.Array.Empty<global::System.Type>(), null) ,
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            // DefaultCaption is a nullable string, so a JSON null sets the property to null rather
            // than failing.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.NodeNameFamily),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.NodeNameFamily)obj).DefaultCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.NodeNameFamily)obj).DefaultCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.NodeNameFamily).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null) ,
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

            // Description follows the same nullable string rules as DefaultCaption.
            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.NodeNameFamily),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.NodeNameFamily)obj).Description,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.NodeNameFamily)obj).Description = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Description",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.NodeNameFamily).GetProperty("Description", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null) ,
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

            // The caller receives the array only after all four slots are set; a null slot would
            // fail when the library walks the properties.
            return properties;
        }

        /// <summary>
        /// Writes a NodeNameFamily as a JSON object in a fixed order: Value, CaptionId,
        /// DefaultCaption, Description. Names come from the PropName_ members and not from the
        /// options' naming policy. For example, Value 2, CaptionId 40, DefaultCaption null and
        /// Description "d" give four members, with DefaultCaption written as an explicit null.
        /// </summary>
        private void NodeNameFamilySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.NodeNameFamily? value)
        {
            // A null instance becomes the JSON literal null. Callers that already wrote a property
            // name, such as NodeNameTypeSerializeHandler, still get a complete value.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Numeric properties are written unconditionally, so a zero Value or CaptionId still
            // appears in the output.
            writer.WriteStartObject();
            writer.WriteNumber(PropName_Value, value.Value);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            // Null strings are written as explicit nulls rather than left out, so every object
            // carries all four members.
            if (value.DefaultCaption != null)
            {
                writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            }
            else
            {
                writer.WriteNull(PropName_DefaultCaption);
            }

            // Same null handling as DefaultCaption: the member is always present, with either a
            // string or null.
            if (value.Description != null)
            {
                writer.WriteString(PropName_Description, value.Description);
            }
            else
            {
                writer.WriteNull(PropName_Description);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Gets the <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo{T}"/> for <see cref="global::Torronix.ApciPlus.Data.NodeNameType"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.NodeNameType> NodeNameType
        {
            // The first read resolves the metadata through Options and stores it in _NodeNameType,
            // so later reads skip the lookup. The cast assumes the options return the typed
            // JsonTypeInfo for NodeNameType. Two threads reading concurrently at first may each do
            // the lookup; the last assignment stays.
            get => _NodeNameType ?? (_NodeNameType = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.NodeNameType>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.NodeNameType)));
        }

        /// <summary>
        /// Produces the metadata for NodeNameType when the options ask this context for it. Either
        /// branch ends by stamping this context as the originating resolver.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.NodeNameType> Create_NodeNameType(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When this call returns true, its jsonTypeInfo is used as is and the object metadata
            // below is not built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.NodeNameType>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.NodeNameType> jsonTypeInfo))
            {
                // Object metadata describes NodeNameType as created by its parameterless
                // constructor and then filled through property setters, because no parameterized
                // constructor creator is given.
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.NodeNameType>
                {
                    // Reading creates an empty instance first, so every property the JSON leaves
                    // out keeps its constructor default.
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.NodeNameType(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => NodeNameTypePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.NodeNameType).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Type.EmptyTypes, modifiers: null) ,
                    SerializeHandler = NodeNameTypeSerializeHandler
                };

                // CreateObjectInfo turns the collected values into a JsonTypeInfo tied to these
                // options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.NodeNameType>(options, objectInfo);
                // Null number handling leaves number reading and writing to the options' own
                // setting.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set in both branches, so metadata from the custom-converter path also reports this
            // context as its source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds the six property descriptors for NodeNameType, in array order: Value, Family,
        /// CaptionId, DefaultCaption, Description, NodeNameFamily. The order matches
        /// NodeNameTypeSerializeHandler, and the array length must equal the number of descriptors.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] NodeNameTypePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[6];

            // Value and Family are both UInt16, so each accepts 0 to 65535 when read.
            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.UInt16>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.NodeNameType),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.NodeNameType)obj).Value,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.NodeNameType)obj).Value = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Value",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.NodeNameType).GetProperty("Value", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.UInt16), global::System.Array.Empty<global::System.Type>(), null) ,
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.UInt16>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.NodeNameType),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.NodeNameType)obj).Family,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.NodeNameType)obj).Family = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Family",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.NodeNameType).GetProperty("Family", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.UInt16), global::System.Array.Empty<global::System.Type>(), null) ,
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            // CaptionId uses UInt32, the same as on NodeNameFamily.
            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.UInt32>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.NodeNameType),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.NodeNameType)obj).CaptionId,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.NodeNameType)obj).CaptionId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CaptionId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.NodeNameType).GetProperty("CaptionId", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::System.UInt32), global::System.Array.Empty<global::System.Type>(), null) ,
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.NodeNameType),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.NodeNameType)obj).DefaultCaption,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.NodeNameType)obj).DefaultCaption = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DefaultCaption",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.NodeNameType).GetProperty("DefaultCaption", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null) ,
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.NodeNameType),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.NodeNameType)obj).Description,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.NodeNameType)obj).Description = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Description",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.NodeNameType).GetProperty("Description", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null) ,
            };

            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info4);

            // The nested NodeNameFamily is typed nullable with no converter of its own. The
            // options therefore resolve NodeNameFamily's metadata for it, and a JSON null leaves
            // the property null.
            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Torronix.ApciPlus.Data.NodeNameFamily?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.NodeNameType),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.NodeNameType)obj).NodeNameFamily,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.NodeNameType)obj).NodeNameFamily = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "NodeNameFamily",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.NodeNameType).GetProperty("NodeNameFamily", global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, null, typeof(global::Torronix.ApciPlus.Data.NodeNameFamily), global::System.Array.Empty<global::System.Type>(), null) ,
            };

            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info5);

            // Slot 5 is the last one; all six descriptors are in place before the array is
            // returned.
            return properties;
        }

        /// <summary>
        /// Writes a NodeNameType as one JSON object: three numbers, two nullable strings, then the
        /// nested family object. For example, Value 3, Family 1, CaptionId 10, null DefaultCaption,
        /// Description "x" and a null NodeNameFamily give six members, two of them null.
        /// </summary>
        private void NodeNameTypeSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.NodeNameType? value)
        {
            // A null NodeNameType becomes the JSON literal null, and no members are written.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // The numbers come first in the same order as the metadata array: Value, Family,
            // CaptionId.
            writer.WriteStartObject();
            writer.WriteNumber(PropName_Value, value.Value);
            writer.WriteNumber(PropName_Family, value.Family);
            writer.WriteNumber(PropName_CaptionId, value.CaptionId);
            // Null captions and descriptions are written as explicit nulls, so the member set
            // never changes with the data.
            if (value.DefaultCaption != null)
            {
                writer.WriteString(PropName_DefaultCaption, value.DefaultCaption);
            }
            else
            {
                writer.WriteNull(PropName_DefaultCaption);
            }

            if (value.Description != null)
            {
                writer.WriteString(PropName_Description, value.Description);
            }
            else
            {
                writer.WriteNull(PropName_Description);
            }

            // The property name has to be written before the nested handler runs, because that
            // handler writes only a value: an object or null.
            writer.WritePropertyName(PropName_NodeNameFamily);
            // Calling the family handler directly keeps the nested write on the same writer. When
            // NodeNameFamily is null, it writes null after the name just written.
            NodeNameFamilySerializeHandler(writer, value.NodeNameFamily);

            // Closes the outer object only after the nested value is complete, so the object
            // braces stay balanced.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Gets the <see cref="global::System.Text.Json.Serialization.Metadata.JsonTypeInfo{T}"/> for <see cref="global::Torronix.ApciPlus.Data.Parameter"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Parameter> Parameter
        {
            // Resolves and caches the Parameter metadata in _Parameter in the same lazy way as
            // NodeNameType. The first read goes through Options, and later reads return the stored
            // instance.
            get => _Parameter ?? (_Parameter = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Parameter>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.Parameter)));
        }

        /// <summary>
        /// Produces the metadata for Parameter in the same shape as Create_NodeNameType. It uses a
        /// parameterless constructor, lazy property descriptors from ParameterPropInit and
        /// ParameterSerializeHandler as the direct writer.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Parameter> Create_Parameter(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A true result takes the converter-based metadata as is, and the object description
            // below is not built.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.Parameter>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Parameter> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.Parameter>
                {
                    // Reading creates an empty Parameter and then assigns properties, so any
                    // property absent from the JSON keeps its constructor default.
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.Parameter(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => ParameterPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Parameter).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Type.EmptyTypes, modifiers: null) ,
                    SerializeHandler = ParameterSerializeHandler
                };

                // Binds the collected values to these options; number handling is then reset to
                // defer to the options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.Parameter>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // The originating resolver is stamped on the metadata from either branch before it is
            // returned to the options.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
