/*
 * A Gql query used as input, with Type fixed to InputType.Gql.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class GqlInputQuery : GqlQuery, IGqlInputQuery
{
    public InputType Type => InputType.Gql;
}
