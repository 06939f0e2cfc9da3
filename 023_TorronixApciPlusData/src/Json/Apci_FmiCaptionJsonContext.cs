using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_FmiCaption))]
[JsonSerializable(typeof(List<Apci_FmiCaption>))]
internal partial class Apci_FmiCaptionJsonContext : JsonSerializerContext;
