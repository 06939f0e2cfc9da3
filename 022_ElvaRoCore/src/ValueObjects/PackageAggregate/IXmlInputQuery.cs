namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Xml query used as the input of a package query.
/// </summary>
public interface IXmlInputQuery : IXmlQuery, IInputQuery
{
}
