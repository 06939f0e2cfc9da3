/*
 * Request for a resource URL by file name and resource type; the constructor throws on a null,
 * empty or whitespace file name.
 */
using ElvaRo.Infrastructure.Domain.Offiser;

namespace ElvaRo.Infrastructure.Domain.ProdComOnline;

public class GetResourceUrlRequest
{
    public GetResourceUrlRequest(string fileName, ResourceType resourceType)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(fileName);

        this.FileName = fileName;
        this.ResourceType = resourceType;
    }

    public string FileName { get; }
    public ResourceType ResourceType { get; }
}
