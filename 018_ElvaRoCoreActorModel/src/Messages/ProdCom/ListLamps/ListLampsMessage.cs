using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListLamps;

/// <summary>
///     Represents the actor model message that initiates listing and reading lamps, like the fault lamps, that are hosted
///     and supported by a specific product.
/// </summary>
/// <param name="observer">The observer used to notify the receiving actors</param>
internal class ListLampsMessage(IObserver<IListLampsResult> observer) : RequestMessageBase<IListLampsResult>(observer)
{
}
