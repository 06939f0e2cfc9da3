using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_SpecificPSidCaption))]
[JsonSerializable(typeof(List<Apci_SpecificPSidCaption>))]
internal partial class Apci_SpecificPSidCaptionJsonContext : JsonSerializerContext;
