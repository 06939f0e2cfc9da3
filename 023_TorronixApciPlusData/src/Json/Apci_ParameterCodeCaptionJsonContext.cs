using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_ParameterCodeCaption))]
[JsonSerializable(typeof(List<Apci_ParameterCodeCaption>))]
internal partial class Apci_ParameterCodeCaptionJsonContext : JsonSerializerContext;
