namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Describes the requirement of the output type for the selected query.
/// </summary>
public interface IOutputQuery : IQuery
{
	/// <summary>
	/// The type of the output.
	/// </summary>
	OutputType Type { get; }
}
