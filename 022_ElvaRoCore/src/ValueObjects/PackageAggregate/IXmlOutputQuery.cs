namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Xml query used as the output of a package query.
/// </summary>
public interface IXmlOutputQuery : IXmlQuery, IOutputQuery
{
}
