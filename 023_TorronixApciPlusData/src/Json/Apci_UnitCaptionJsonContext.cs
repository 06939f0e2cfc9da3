using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_UnitCaption))]
[JsonSerializable(typeof(List<Apci_UnitCaption>))]
internal partial class Apci_UnitCaptionJsonContext : JsonSerializerContext;
