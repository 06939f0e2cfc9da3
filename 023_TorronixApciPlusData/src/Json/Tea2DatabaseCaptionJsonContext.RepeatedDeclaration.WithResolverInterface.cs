#nullable disable
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Data.ApciWrapper;
namespace Torronix.ApciPlus.Data.Json
{
    [JsonSerializable(typeof(Tea2DatabaseCaption))]
    internal partial class Tea2DatabaseCaptionJsonContext : System.Text.Json.Serialization.JsonSerializerContext, System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
    }
}
