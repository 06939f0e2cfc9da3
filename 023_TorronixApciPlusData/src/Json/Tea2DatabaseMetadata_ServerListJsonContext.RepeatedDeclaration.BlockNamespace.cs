using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json
{
    [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
    [JsonSerializable(typeof(DayOfWeek))]
    [JsonSerializable(typeof(DateTimeKind))]
    [JsonSerializable(typeof(List<Tea2DatabaseMetadata_Server>))]
    internal partial class Tea2DatabaseMetadata_ServerListJsonContext : JsonSerializerContext
    {
    }
}
