using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_ParameterCodeDescription))]
[JsonSerializable(typeof(List<Apci_ParameterCodeDescription>))]
internal partial class Apci_ParameterCodeDescriptionJsonContext : JsonSerializerContext;
