using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_PpidSubCaption))]
[JsonSerializable(typeof(List<Apci_PpidSubCaption>))]
internal partial class Apci_PpidSubCaptionJsonContext : JsonSerializerContext;
