using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Torronix.ApciPlus.Data.Json;

[JsonSerializable(typeof(List<ApciWrapper.Tea2DatabaseCaption_Server>))]
[GeneratedCode("System.Text.Json.SourceGeneration", "10.0.14.23019")]
internal partial class Tea2DatabaseCaption_ServerListJsonContext: JsonSerializerContext, IJsonTypeInfoResolver
{
    private JsonTypeInfo<ApciWrapper.Tea2DatabaseCaption_Server> _Tea2DatabaseCaption_Server;
    public JsonTypeInfo<ApciWrapper.Tea2DatabaseCaption_Server> Tea2DatabaseCaption_Server => _Tea2DatabaseCaption_Server ?? (_Tea2DatabaseCaption_Server = (JsonTypeInfo<ApciWrapper.Tea2DatabaseCaption_Server>)Options.GetTypeInfo(typeof(ApciWrapper.Tea2DatabaseCaption_Server)));
    private JsonTypeInfo<ApciWrapper.Tea2DatabaseCaption_Server> Create_Tea2DatabaseCaption_Server(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<ApciWrapper.Tea2DatabaseCaption_Server>(options, out JsonTypeInfo<ApciWrapper.Tea2DatabaseCaption_Server> jsonTypeInfo))
        {
            JsonObjectInfoValues<ApciWrapper.Tea2DatabaseCaption_Server> objectInfo = new JsonObjectInfoValues<ApciWrapper.Tea2DatabaseCaption_Server>
            {
                ObjectCreator = () => new ApciWrapper.Tea2DatabaseCaption_Server(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = (JsonSerializerContext _) => Tea2DatabaseCaption_ServerPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = () => typeof(ApciWrapper.Tea2DatabaseCaption_Server).GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null),
                SerializeHandler = Tea2DatabaseCaption_ServerSerializeHandler
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<ApciWrapper.Tea2DatabaseCaption_Server>(options, objectInfo);
            jsonTypeInfo.NumberHandling = default;
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
}
