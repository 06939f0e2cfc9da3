namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Json query used as the output of a package query.
/// </summary>
public interface IJsonOutputQuery : IJsonQuery, IOutputQuery
{
}
