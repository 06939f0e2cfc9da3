using System.Text.Json.Serialization;

namespace Torronix.ApciPlus.Data.Json {
    internal partial class MainSoftwareJsonContext : JsonSerializerContext {
    }
}
