/*
 * JsonQuery used as an output query, with Type fixed to Json.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class JsonOutputQuery : JsonQuery, IJsonOutputQuery
{
    public OutputType Type => OutputType.Json;
}
