using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Torronix.ApciPlus.Data.Json
{
    [JsonSerializable(typeof(List<TEACoreContext.PatchLockerContainer>))]
    internal partial class ListJsonContext : JsonSerializerContext
    {
    }
}
