namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Describes the HTTP method types.
/// </summary>
public enum HttpMethodType
{
    /// <summary>
    /// HTTP GET method.
    /// </summary>
    GET,
    /// <summary>
    /// HTTP POST method.
    /// </summary>
    POST,
    /// <summary>
    /// HTTP DELETE method.
    /// </summary>
    DELETE,
    /// <summary>
    /// HTTP PATCH method.
    /// </summary>
    PATCH
}
