/*
 * Describes a package request by its URI and HTTP method, plus optional input and output queries.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class PackageQuery : IPackageQuery
{
    public string Uri { get; set; } = default!;
    public HttpMethod Method { get; set; } = default!;
    public IInputQuery? Input { get; set; }
    public IOutputQuery? Output { get; set; }
}
