using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Json;

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(Apci_QuantityCaption))]
[JsonSerializable(typeof(List<Apci_QuantityCaption>))]
internal partial class Apci_QuantityCaptionJsonContext : JsonSerializerContext;
