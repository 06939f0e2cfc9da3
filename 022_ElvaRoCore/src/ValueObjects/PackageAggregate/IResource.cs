/*
 * A URI paired with content carried as a Base64 string.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public interface IResource
{
    public string Uri { get; }
    public string Base64EncodedContent { get; }
}
