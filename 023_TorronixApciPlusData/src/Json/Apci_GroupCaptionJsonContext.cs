using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_GroupCaption))]
[JsonSerializable(typeof(List<Apci_GroupCaption>))]
internal partial class Apci_GroupCaptionJsonContext : JsonSerializerContext;
