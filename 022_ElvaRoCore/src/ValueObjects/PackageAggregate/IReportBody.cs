namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Content is a string whose format is given by Type.
/// </summary>
public interface IReportBody
{
	/// <summary>
	/// The content from the query response.
	/// </summary>
	string Content { get; }

	/// <summary>
	/// The type of the content.
	/// </summary>
	ContentType Type { get; }
}
