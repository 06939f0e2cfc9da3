using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_PSidFmiCaption))]
[JsonSerializable(typeof(List<Apci_PSidFmiCaption>))]
internal partial class Apci_PSidFmiCaptionJsonContext : JsonSerializerContext;
