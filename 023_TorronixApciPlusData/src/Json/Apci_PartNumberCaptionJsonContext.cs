using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_PartNumberCaption))]
[JsonSerializable(typeof(List<Apci_PartNumberCaption>))]
internal partial class Apci_PartNumberCaptionJsonContext : JsonSerializerContext;
