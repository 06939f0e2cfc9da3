using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_PpidCaption))]
[JsonSerializable(typeof(List<Apci_PpidCaption>))]
internal partial class Apci_PpidCaptionJsonContext : JsonSerializerContext;
