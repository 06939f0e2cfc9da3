using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Torronix.ApciPlus.Data.Json
{
    [JsonSerializable(typeof(List<DatabaseMetadata>))]
    internal partial class DatabaseMetadataListJsonContext : JsonSerializerContext
    {
    }
}
