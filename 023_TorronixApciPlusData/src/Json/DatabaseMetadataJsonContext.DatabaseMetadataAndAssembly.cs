/*
 * Supplies System.Text.Json metadata so that DatabaseMetadata and Assembly values can be
 * serialized and deserialized through this context. The cached DatabaseMetadata property asks
 * Options for the type info, and the Create_ methods build it. Each Create_ method first defers to
 * any custom converter registered in the options. Otherwise it describes the type with a
 * parameterless creator, a lazily run property initializer and a direct serialize handler. For
 * Assembly, AssemblyPropInit lists its two string properties, and AssemblySerializeHandler writes
 * those same two properties straight to the writer.
 */
#pragma warning disable

namespace Torronix.ApciPlus.Data.Json
{
    using System;
    using System.Text.Json;
    using System.Text.Json.Nodes;
    using System.Text.Json.Serialization;
    using System.Text.Json.Serialization.Metadata;
    using System.Diagnostics.CodeAnalysis;

    internal partial class DatabaseMetadataJsonContext
        : JsonSerializerContext, IJsonTypeInfoResolver
    {
        public JsonTypeInfo<global::Torronix.ApciPlus.Data.DatabaseMetadata> DatabaseMetadata
        {
            // The ??= makes only the first access go through Options.GetTypeInfo, and later reads
            // return the cached instance. The cast holds because asking for a type's info yields
            // the typed JsonTypeInfo for that same type.
            get => _DatabaseMetadata ??= (JsonTypeInfo<global::Torronix.ApciPlus.Data.DatabaseMetadata>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.DatabaseMetadata));
        }

        private JsonTypeInfo<global::Torronix.ApciPlus.Data.DatabaseMetadata> Create_DatabaseMetadata(JsonSerializerOptions options)
        {
            // When the options carry a converter for DatabaseMetadata, this call returns info
            // built on that converter, and the object description below is skipped entirely.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.DatabaseMetadata>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.DatabaseMetadata> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.DatabaseMetadata> objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.DatabaseMetadata>
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.DatabaseMetadata(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => DatabaseMetadataPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.DatabaseMetadata).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = DatabaseMetadataSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.DatabaseMetadata>(options, objectInfo);
                // A null NumberHandling leaves number handling to whatever the options specify.
                jsonTypeInfo.NumberHandling = null;
            }

            // Set on both branches, so converter-based and object-based info alike report this
            // context as their resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private JsonTypeInfo<global::Torronix.ApciPlus.Data.Assembly> Create_Assembly(JsonSerializerOptions options)
        {
            // Same flow as Create_DatabaseMetadata, with a runtime converter for Assembly taking
            // precedence over the description below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.Assembly>(options, out JsonTypeInfo<global::Torronix.ApciPlus.Data.Assembly> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Torronix.ApciPlus.Data.Assembly> objectInfo = new JsonObjectInfoValues<global::Torronix.ApciPlus.Data.Assembly>
                {
                    ObjectCreator = static () => new global::Torronix.ApciPlus.Data.Assembly(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AssemblyPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Assembly).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AssemblySerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.Assembly>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] AssemblyPropInit(JsonSerializerOptions options)
        {
            // The size must equal the number of property descriptions filled in below, which is
            // two: index 0 and index 1.
            var properties = new JsonPropertyInfo[2];

            var info0 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Assembly),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Assembly)obj).AssemblyPartnumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Assembly)obj).AssemblyPartnumber = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AssemblyPartnumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Assembly).GetProperty("AssemblyPartnumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // The array order fixes the order in which the library sees the properties, with
            // AssemblyPartnumber first.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<string?>(options, info0);

            var info1 = new JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Torronix.ApciPlus.Data.Assembly),
                Converter = null,
                Getter = static obj => ((global::Torronix.ApciPlus.Data.Assembly)obj).HwPartnumber,
                Setter = static (obj, value) => ((global::Torronix.ApciPlus.Data.Assembly)obj).HwPartnumber = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "HwPartnumber",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Assembly).GetProperty("HwPartnumber", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            // Fills the last slot, so the array holds no null entries when it is returned.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string?>(options, info1);

            return properties;
        }

        /// <summary>
        /// A null Assembly is written as the JSON literal null rather than an empty object.
        /// </summary>
        private void AssemblySerializeHandler(Utf8JsonWriter writer, global::Torronix.ApciPlus.Data.Assembly? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // The order here matches the property array, so an Assembly with "A1" and "H2" is
            // written as {"AssemblyPartnumber":"A1","HwPartnumber":"H2"}; a null string value is
            // written as JSON null.
            writer.WriteString(PropName_AssemblyPartnumber, value.AssemblyPartnumber);
            writer.WriteString(PropName_HwPartnumber, value.HwPartnumber);
            // Closes the object opened above, and the writer needs this call to keep its nesting
            // balanced.
            writer.WriteEndObject();
        }
    }
}
