/*
 * Pairs a resource Uri with its content encoded as Base64 text.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class Resource : IResource
{
    public string Uri { get; set; }
    public string Base64EncodedContent { get; set; }
}
