namespace Torronix.ApciPlus.Data.Json
{
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(UseStringEnumConverter = true)]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::System.DayOfWeek))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::System.DateTimeKind))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata_Server>))]
    internal partial class Tea2DatabaseMetadata_ServerListJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
    }
}
