using System.Text.Json.Serialization;
using Torronix.ApciPlus.AuthService.Request;

namespace Torronix.ApciPlus.AuthService
{
    // Source-generated System.Text.Json contexts for the messages the adapters post and read.
    // The messages keep their data in public fields, so fields are included.

    [JsonSourceGenerationOptions(IncludeFields = true)]
    [JsonSerializable(typeof(AuthReqMsg1))]
    internal partial class AuthReqMsg1Context : JsonSerializerContext
    {
    }

    [JsonSourceGenerationOptions(IncludeFields = true)]
    [JsonSerializable(typeof(AuthRespMsg))]
    internal partial class AuthRespMsgContext : JsonSerializerContext
    {
    }

    [JsonSerializable(typeof(byte[]))]
    internal partial class ByreArrayContext : JsonSerializerContext
    {
    }

    [JsonSerializable(typeof(DorderaAuthResponse))]
    internal partial class DorderaAuthResponseContext : JsonSerializerContext
    {
    }
}
