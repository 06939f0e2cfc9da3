using System.Net.Http;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Describes the required and optional fields for the needs of the SW Package.
/// </summary>
public interface IPackageQuery
{
    /// <summary>
    /// The uri from the resource received from the server.
    /// </summary>
    string Uri { get; }

    /// <summary>
    /// The HTTP method supported by the server for the the resource listed in <see cref="Uri"/>.
    /// </summary>
    HttpMethod Method { get; }

    /// <summary>
    /// Input and output queries give the selection pattern and the required result type.
    /// </summary>
    IInputQuery Input { get; }

    IOutputQuery Output { get; }
}
