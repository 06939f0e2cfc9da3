namespace Torronix.ApciPlus.Data.Json
{
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptions(UseStringEnumConverter = true)]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PolicyFlags))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.PresentationFlags))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Architecture.Entities.AccessModeType))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Torronix.ApciPlus.Tea2Plus.Entities.ModuleType))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::MainSoftware))]
    internal partial class MainSoftwareJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
