using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.DownloadMetadata;

/// <summary>
///     Represents the actor model message that initiates downloading the metadata for the specified product and nodes.
/// </summary>
/// <param name="productInformation">The product information of the current product.</param>
/// <param name="nodes">The mappable nodes of the current product.</param>
/// <param name="internetConnectivity">The user preferred internet connectivity provider.</param>
internal class ProdComDownloadMetadataMessage(IProductInformation productInformation, IReadOnlyList<INode> nodes, InternetConnectivityType internetConnectivity) : MessageBase
{
    /// <summary>
    ///     The product information for the metadata to be downloaded.
    /// </summary>
    public IProductInformation ProductInformation { get; } = productInformation ?? throw new ArgumentNullException(nameof(productInformation));

    /// <summary>
    ///     The mappable nodes of the current product
    /// </summary>
    public IReadOnlyList<INode> Nodes { get; } = nodes ?? throw new ArgumentNullException(nameof(nodes));

    /// <summary>
    ///     The internet connectivity is used for downloading the metadata (i.e., Wi-Fi or Cellular)
    /// </summary>
    public InternetConnectivityType InternetConnectivity { get; } = internetConnectivity;
}
