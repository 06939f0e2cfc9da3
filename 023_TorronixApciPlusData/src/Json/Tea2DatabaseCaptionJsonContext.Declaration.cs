using System.Text.Json.Serialization;

namespace Torronix.ApciPlus.Data.Json;

using global::Torronix.ApciPlus.Data.ApciWrapper;

[JsonSerializable(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseCaption))]
internal partial class Tea2DatabaseCaptionJsonContext : JsonSerializerContext
{
}
