using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListNodes;

/// <summary>
/// Represents the internal message to update nodes with metadata information.
/// </summary>
internal class AdapterUpdateNodesWithMetadataInformationMessage : MessageBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterUpdateNodesWithMetadataInformationMessage"/> class.
    /// </summary>
    /// <param name="productInformation">The product information.</param>
    public AdapterUpdateNodesWithMetadataInformationMessage(IProductInformation productInformation)
    {
        // The product information is required because it is the only content of this message.
        ArgumentNullException.ThrowIfNull(productInformation);
        ProductInformation = productInformation;
    }

    /// <summary>
    /// Gets the product information.
    /// </summary>
    public IProductInformation ProductInformation { get; }
}
