using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_EnumCaption))]
[JsonSerializable(typeof(List<Apci_EnumCaption>))]
internal partial class Apci_EnumCaptionJsonContext : JsonSerializerContext;
