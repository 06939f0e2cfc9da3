using System.Text.Json;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Data;

namespace Torronix.ApciPlus.Data.Json;

/// <summary>
/// Source-generated JSON context for deserializing lists of <see cref="DatabaseMetadata"/>
/// and its entire object graph (hardware, message, signal, component, item, enum,
/// formula, and all transport/condition/item-condition types).
/// Using a shared context allows the JSON serializer to cache the compiled type-info,
/// eliminating repeated runtime reflection on every deserialization call.
/// </summary>
[JsonSerializable(typeof(List<DatabaseMetadata>))]
internal partial class DatabaseMetadataListJsonContext : JsonSerializerContext;
