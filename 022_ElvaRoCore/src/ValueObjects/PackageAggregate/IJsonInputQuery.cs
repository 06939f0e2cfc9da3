namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Json query used as the input of a package query.
/// </summary>
public interface IJsonInputQuery : IJsonQuery, IInputQuery
{
}
