using System.Text.Json;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Shared;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// JSON through the source-generated contexts of this assembly, plain or zip-compressed
/// (the .bin pieces of the database hold compressed JSON, see JsonAux).
/// </summary>
internal static class JsonUtil
{
	public static string Serialize<T>(this T value, JsonSerializerContext context)
	{
		return JsonSerializer.Serialize(value, typeof(T), context);
	}

	public static T? DeserializeJson<T>(string json, JsonSerializerContext context)
	{
		return (T?)JsonSerializer.Deserialize(json, typeof(T), context);
	}

	public static byte[] SerializeAndCompress<T>(this T value, JsonSerializerContext context)
	{
		return JsonAux.Compress(JsonSerializer.SerializeToUtf8Bytes(value, typeof(T), context));
	}

	public static T? DecompressAndDeserializeJson<T>(this byte[] compressed, JsonSerializerContext context)
	{
		using var stream = JsonAux.Decompress(compressed);
		return (T?)JsonSerializer.Deserialize(stream, typeof(T), context);
	}
}
