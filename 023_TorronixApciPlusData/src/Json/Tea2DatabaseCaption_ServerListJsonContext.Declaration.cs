using System.Collections.Generic;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json
{
    [JsonSerializable(typeof(List<Tea2DatabaseCaption_Server>))]
    internal partial class Tea2DatabaseCaption_ServerListJsonContext : JsonSerializerContext
    {
    }
}
