namespace Torronix.ApciPlus.Data.Json;

using System.Text.Json.Serialization;
using System.Collections.Generic;
using System;
using Torronix.ApciPlus.Data.ApciWrapper;

[JsonSourceGenerationOptions(UseStringEnumConverter = true)]
[JsonSerializable(typeof(List<Tea2DatabaseMetadata_Server>))]
[JsonSerializable(typeof(DayOfWeek))]
[JsonSerializable(typeof(DateTimeKind))]
internal partial class Tea2DatabaseMetadata_ServerListJsonContext : JsonSerializerContext
{
}
