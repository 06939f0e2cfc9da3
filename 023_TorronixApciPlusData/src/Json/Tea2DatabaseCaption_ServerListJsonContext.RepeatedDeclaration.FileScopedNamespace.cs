using Torronix.ApciPlus.Data.ApciWrapper;
using System.Text.Json.Serialization;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Data.Json;

[JsonSerializable(typeof(List<Tea2DatabaseCaption_Server>))]
internal partial class Tea2DatabaseCaption_ServerListJsonContext : JsonSerializerContext
{
}
