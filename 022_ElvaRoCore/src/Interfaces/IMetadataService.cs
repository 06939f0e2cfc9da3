using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Downloads the metadata of a product's nodes.
/// </summary>
public interface IMetadataService
{
    Task DownloadMetadata(IProductInformation productInformtion, IReadOnlyList<INode> nodes);
}
