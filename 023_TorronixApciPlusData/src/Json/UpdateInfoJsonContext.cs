using System;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.Entities;

namespace Torronix.ApciPlus.Data.Json
{
    [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
    [JsonSerializable(typeof(DayOfWeek))]
    [JsonSerializable(typeof(DateTimeKind))]
    [JsonSerializable(typeof(UpdateInfo))]
    public partial class UpdateInfoJsonContext : JsonSerializerContext
    {
    }
}
