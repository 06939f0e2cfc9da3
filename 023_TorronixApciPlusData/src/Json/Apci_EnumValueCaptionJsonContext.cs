using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_EnumValueCaption))]
[JsonSerializable(typeof(List<Apci_EnumValueCaption>))]
internal partial class Apci_EnumValueCaptionJsonContext : JsonSerializerContext;
