namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// A query that selects data from a report; see <see cref="IGqlQuery"/>, <see cref="IJsonQuery"/>
/// and <see cref="IXmlQuery"/>.
/// </summary>
public interface IQuery
{
}
