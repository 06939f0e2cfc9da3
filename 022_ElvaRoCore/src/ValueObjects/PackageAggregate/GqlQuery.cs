/*
 * Holds the Comparer string of a Gql query, which stays null until it is assigned.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class GqlQuery : IGqlQuery
{
    public string Comparer { get; set; } = default!;
}
