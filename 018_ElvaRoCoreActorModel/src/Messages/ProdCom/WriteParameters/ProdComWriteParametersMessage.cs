/*
 * Request handed to a parameter-write executor. It bundles the product information, the adapter
 * actor references, the partner id and the parameter inputs with an observer that receives the
 * IWriteParametersResult.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.WriteParameters
{
    internal class ProdComWriteParametersMessage : ExecutorMessageBase<IWriteParametersResult>
    {
        public ProdComWriteParametersMessage(IObserver<IWriteParametersResult> observer, IProductInformation productInformation, IReadOnlyList<IActorRef> adapterActors, string partnerId, IReadOnlyList<IWriteParameterInput> writeParameterInputs)
            : base(observer)
        {
            // Product information, partner id and the input list must be non-null. The adapter
            // actor list and the observer are stored as given, so either may be null, and empty
            // lists pass.
            ArgumentNullException.ThrowIfNull(productInformation);
            ArgumentNullException.ThrowIfNull(partnerId);
            ArgumentNullException.ThrowIfNull(writeParameterInputs);

            ProductInformation = productInformation;
            AdapterActors = adapterActors;
            PartnerId = partnerId;
            WriteParameterInputs = writeParameterInputs;
        }

        public IProductInformation ProductInformation { get; }

        public IReadOnlyList<IActorRef> AdapterActors { get; }

        public string PartnerId { get; }

        public IReadOnlyList<IWriteParameterInput> WriteParameterInputs { get; }
    }
}
