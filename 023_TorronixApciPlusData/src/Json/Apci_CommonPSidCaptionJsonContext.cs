using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_CommonPSidCaption))]
[JsonSerializable(typeof(List<Apci_CommonPSidCaption>))]
internal partial class Apci_CommonPSidCaptionJsonContext : JsonSerializerContext;
