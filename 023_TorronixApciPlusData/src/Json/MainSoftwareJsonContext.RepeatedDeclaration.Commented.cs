/*
 * Declares a System.Text.Json source-generation context that supplies compile-time serialization
 * metadata for MainSoftware and the listed enum and flag types.
 */
using System.Text.Json.Serialization;

using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Json
{
    // Only the types listed here get generated metadata, and UseStringEnumConverter makes their
    // enum values read and write as names rather than numbers.
    [JsonSerializable(typeof(ParameterAccessType))]
    [JsonSerializable(typeof(PolicyFlags))]
    [JsonSerializable(typeof(PresentationFlags))]
    [JsonSerializable(typeof(AccessModeType))]
    [JsonSerializable(typeof(ModuleType))]
    [JsonSerializable(typeof(MainSoftware))]
    [JsonSourceGenerationOptions(UseStringEnumConverter = true)]
#pragma warning disable MA0048 // File name must match type name
    internal partial class MainSoftwareJsonContext : JsonSerializerContext
#pragma warning restore MA0048
    {
    }
}
