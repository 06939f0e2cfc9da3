using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Input for reporting one operation. It uses the concrete ChassisIdentifier and ReportBody types
/// rather than interfaces, plus the method, target URI and headers.
/// </summary>
public interface IOperationReportInput
{

	/// <summary>
    /// Gets the chassis identifier associated with the current operation.
    /// </summary>
	public ChassisIdentifier ChassisIdentifier { get; }

    /// <summary>
    /// Gets the HTTP method used for the operation.
    /// </summary>
	public HttpMethodType HttpMethod { get; }

	/// <summary>
	/// id from DB 
	/// </summary>
	public string Uri { get; }

    /// <summary>
    /// Gets the body of the operation report.
    /// </summary>
	public ReportBody Body { get; }

    /// <summary>
    /// Gets the collection of HTTP headers associated with the operation.
    /// </summary>
	public IReadOnlyDictionary<string, string> Headers { get; }
}
