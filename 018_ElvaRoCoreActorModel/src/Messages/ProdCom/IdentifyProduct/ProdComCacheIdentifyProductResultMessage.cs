using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.IdentifyProduct;

/// <summary>
///     Represents the actor model message that initiates the caching of the product identification for the current product.
/// </summary>
/// <param name="identifyProductResult">The IdentifyProductResult instance that contains the product information that can be reused across pipelines.</param>
internal class ProdComCacheIdentifyProductResultMessage(IIdentifyProductResult identifyProductResult) : MessageBase
{
    /// <summary>
    ///     Gets the cached identify product result that is used to store the product information and can be reused across
    ///     pipelines.
    /// </summary>
    public IIdentifyProductResult IdentifyProductResult { get; } = identifyProductResult ?? throw new ArgumentNullException(nameof(identifyProductResult));
}
