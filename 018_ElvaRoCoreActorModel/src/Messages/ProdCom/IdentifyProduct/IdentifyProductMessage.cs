using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.IdentifyProduct;

/// <summary>
///     Represents the actor model message that initiates the product identification process.
/// </summary>
/// <param name="observer">The observer used to notify the receiving actors</param>
internal class IdentifyProductMessage(IObserver<IIdentifyProductResult> observer) : RequestMessageBase<IIdentifyProductResult>(observer)
{
}
