using ElvaRo.Core.ValueObjects.NodeAggregate;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElvaRo.Core.Converters;

/// <summary>
/// Reads and writes a <see cref="ChassisIdentifier"/> as its Series and Number, which is how the
/// class serializes by default; reading goes through the (series, number) constructor, because the
/// class has no parameterless one.
/// </summary>
public class ChassisIdentifierConverter : JsonConverter<ChassisIdentifier?>
{
    public override ChassisIdentifier? ReadJson(JsonReader reader, Type objectType, ChassisIdentifier? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }

        var jObject = JObject.Load(reader);
        var series = jObject.GetValue(nameof(ChassisIdentifier.Series), StringComparison.OrdinalIgnoreCase)?.Value<string>() ?? string.Empty;
        var number = jObject.GetValue(nameof(ChassisIdentifier.Number), StringComparison.OrdinalIgnoreCase)?.Value<string>() ?? string.Empty;

        return new ChassisIdentifier(series, number);
    }

    public override void WriteJson(JsonWriter writer, ChassisIdentifier? value, JsonSerializer serializer)
    {
        if (value is null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        writer.WritePropertyName(nameof(ChassisIdentifier.Series));
        writer.WriteValue(value.Series);
        writer.WritePropertyName(nameof(ChassisIdentifier.Number));
        writer.WriteValue(value.Number);
        writer.WriteEndObject();
    }
}
