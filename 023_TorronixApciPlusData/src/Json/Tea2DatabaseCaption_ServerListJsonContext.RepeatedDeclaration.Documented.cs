using System.Collections.Generic;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json
{
    /// <summary>
    /// JSON serialization context for lists of Tea2DatabaseCaption_Server with source generation.
    /// </summary>
    [JsonSerializable(typeof(List<Tea2DatabaseCaption_Server>))]
    internal partial class Tea2DatabaseCaption_ServerListJsonContext : JsonSerializerContext
    {
    }
}
