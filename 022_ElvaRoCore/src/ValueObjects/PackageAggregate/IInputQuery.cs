namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Describes the search patterns for selecting the data from the report.
/// </summary>
public interface IInputQuery: IQuery
{
	/// <summary>
	/// The type of the query.
	/// </summary>
	InputType Type { get; }
}
