namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Describes the output types of the query result.
/// </summary>
public enum OutputType
{
	/// <summary>
	/// Json
	/// </summary>
	Json,
	/// <summary>
	/// Xml
	/// </summary>
	Xml
}
