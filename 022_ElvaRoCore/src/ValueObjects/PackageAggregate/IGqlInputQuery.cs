namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Gql query used as the input of a package query.
/// </summary>
public interface IGqlInputQuery : IGqlQuery, IInputQuery
{
}
