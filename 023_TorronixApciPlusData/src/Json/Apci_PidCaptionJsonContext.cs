using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_PidCaption))]
[JsonSerializable(typeof(List<Apci_PidCaption>))]
internal partial class Apci_PidCaptionJsonContext : JsonSerializerContext;
