/*
 * Holds the Comparer of a Json query as any object, which stays null until it is assigned.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class JsonQuery : IJsonQuery
{
    public object Comparer { get; set; } = default!;
}
