/*
 * A Json query used as input, with Type fixed to InputType.Json.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class JsonInputQuery : JsonQuery, IJsonInputQuery
{
    public InputType Type => InputType.Json;
}
