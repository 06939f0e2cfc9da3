namespace Torronix.ApciPlus.Data.Json
{
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMsw))]
    internal partial class Tea2DatabaseMswJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
