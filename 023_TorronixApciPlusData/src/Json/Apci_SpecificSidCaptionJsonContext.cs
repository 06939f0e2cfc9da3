using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_SpecificSidCaption))]
[JsonSerializable(typeof(List<Apci_SpecificSidCaption>))]
internal partial class Apci_SpecificSidCaptionJsonContext : JsonSerializerContext;
