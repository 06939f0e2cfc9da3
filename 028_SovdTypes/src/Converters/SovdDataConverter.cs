using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sovd.Types.Converters;

/// <summary>
/// Reads and writes <see cref="SovdData"/> as the plain JSON value it holds. Reading goes by JSON
/// token: a number gives a scalar, true/false a boolean, a date a date-time, a string a string, an
/// array an array and an object a struct; null gives data without a value. Enumerations are written
/// as their numeric value, bitfields as an object of those, blobs as the serializer writes byte
/// arrays (base64).
/// </summary>
public class SovdDataConverter : JsonConverter<SovdData>
{
    public override SovdData? ReadJson(JsonReader reader, Type objectType, SovdData? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        return FromToken(JToken.Load(reader));
    }

    private static SovdData FromToken(JToken token)
    {
        return token.Type switch
        {
            JTokenType.Integer or JTokenType.Float => new SovdData(token.Value<double>()),
            JTokenType.Boolean => new SovdData(token.Value<bool>()),
            JTokenType.Date => new SovdData(token is JValue { Value: DateTimeOffset offset } ? offset : new DateTimeOffset(token.Value<DateTime>())),
            JTokenType.String => new SovdData(token.Value<string>()!),
            JTokenType.Array => new SovdData(token.Select(FromToken).ToList()),
            JTokenType.Object => new SovdData(((JObject)token).Properties().ToDictionary(p => p.Name, p => FromToken(p.Value))),
            _ => new SovdData(),
        };
    }

    public override void WriteJson(JsonWriter writer, SovdData? value, JsonSerializer serializer)
    {
        WriteValue(writer, value?.Value, serializer);
    }

    private static void WriteValue(JsonWriter writer, ISovdValue? value, JsonSerializer serializer)
    {
        switch (value)
        {
            case SovdScalar scalar:
                writer.WriteValue(scalar.Value);
                break;
            case SovdBoolean boolean:
                writer.WriteValue(boolean.Value);
                break;
            case SovdString text:
                writer.WriteValue(text.Value);
                break;
            case SovdDateTime dateTime:
                writer.WriteValue(dateTime.Value);
                break;
            case SovdBlob blob:
                serializer.Serialize(writer, blob.Value);
                break;
            case SovdEnumeration enumeration:
                writer.WriteValue(enumeration.Value);
                break;
            case SovdArray array:
                writer.WriteStartArray();
                foreach (var item in array.Value)
                {
                    WriteValue(writer, item?.Value, serializer);
                }
                writer.WriteEndArray();
                break;
            case SovdStruct @struct:
                writer.WriteStartObject();
                foreach (var pair in @struct)
                {
                    writer.WritePropertyName(pair.Key);
                    WriteValue(writer, pair.Value?.Value, serializer);
                }
                writer.WriteEndObject();
                break;
            case SovdBitField bitField:
                writer.WriteStartObject();
                foreach (var pair in bitField)
                {
                    writer.WritePropertyName(pair.Key);
                    WriteValue(writer, pair.Value, serializer);
                }
                writer.WriteEndObject();
                break;
            default:
                writer.WriteNull();
                break;
        }
    }
}
