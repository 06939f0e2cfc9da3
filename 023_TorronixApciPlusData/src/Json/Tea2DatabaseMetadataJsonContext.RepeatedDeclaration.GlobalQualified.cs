using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[global::System.Text.Json.Serialization.JsonSourceGenerationOptions(UseStringEnumConverter = true)]
[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.DayOfWeek))]
[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.DateTimeKind))]
[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata))]
internal partial class Tea2DatabaseMetadataJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
{
}
