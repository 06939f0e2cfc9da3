using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_PidSubCaption))]
[JsonSerializable(typeof(List<Apci_PidSubCaption>))]
internal partial class Apci_PidSubCaptionJsonContext : JsonSerializerContext;
