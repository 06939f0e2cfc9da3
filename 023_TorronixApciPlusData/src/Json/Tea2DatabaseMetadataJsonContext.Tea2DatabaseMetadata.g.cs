namespace Torronix.ApciPlus.Data.Json
{
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(UseStringEnumConverter = true)]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::System.DayOfWeek))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::System.DateTimeKind))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata))]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Text.Json.SourceGeneration", "10.0.14.23019")]
    internal partial class Tea2DatabaseMetadataJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata>? _Tea2DatabaseMetadata;
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata> Tea2DatabaseMetadata
        {
            get => _Tea2DatabaseMetadata ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata> Create_Tea2DatabaseMetadata(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata> objectInfo = new()
                {
                    ObjectCreator = () => new global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => Tea2DatabaseMetadataPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, global::System.Type.EmptyTypes, modifiers: null),
                    SerializeHandler = Tea2DatabaseMetadataSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default(global::System.Text.Json.Serialization.JsonNumberHandling?);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
