using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_CommonSidCaption))]
[JsonSerializable(typeof(List<Apci_CommonSidCaption>))]
internal partial class Apci_CommonSidCaptionJsonContext : JsonSerializerContext;
