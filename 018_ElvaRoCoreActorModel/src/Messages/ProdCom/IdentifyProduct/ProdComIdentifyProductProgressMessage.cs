using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.IdentifyProduct;

/// <summary>
///     Represents the protocol message used to forward identify-product execution results between the prodcom executor actor and the observing client.
/// </summary>
/// <param name="progress">The action progress tracker associated with this message.</param>
/// <param name="identifyProductResult">The result of the identify-product operation.</param>
internal class ProdComIdentifyProductProgressMessage(IProgress progress, IIdentifyProductResult? identifyProductResult = null) : ProgressMessageBase<IIdentifyProductResult>(progress, identifyProductResult)
{
}
