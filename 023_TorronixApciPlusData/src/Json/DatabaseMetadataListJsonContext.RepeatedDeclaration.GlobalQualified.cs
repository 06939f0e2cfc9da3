namespace Torronix.ApciPlus.Data.Json
{
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::DatabaseMetadata>))]
    internal partial class DatabaseMetadataListJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
