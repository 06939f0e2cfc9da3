using global::System.Text.Json.Serialization;

namespace Torronix.ApciPlus.Data.Json
{
    [JsonSerializable(typeof(global::ParameterCTree.ParameterTuple))]
    internal partial class ParameterTupleJsonContext : JsonSerializerContext
    {
    }
}
