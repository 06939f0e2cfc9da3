namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// The query which extracts the data from the XML response using XML Path Language (XPath) selector expression.
/// </summary>
public interface IXmlQuery : IQuery
{
	/// <summary>
	/// The XPath selector expression.
	/// </summary>
	string XPath { get; }
}
