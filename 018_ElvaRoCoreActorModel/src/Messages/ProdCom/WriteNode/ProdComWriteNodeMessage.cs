/*
 * Request handed to a node-write executor. It bundles the product information, the partner id, the
 * write input and the adapter actor references with an observer that receives the
 * IWriteNodeResult. Only the observer may be null, because ExecutorMessageBase stores it without a
 * check.
 */
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.WriteNode
{
    internal class ProdComWriteNodeMessage : ExecutorMessageBase<IWriteNodeResult>
    {
        public ProdComWriteNodeMessage(
            IObserver<IWriteNodeResult> observer,
            IProductInformation productInformation,
            string partnerId,
            IWriteNodeInput writeNodeInput,
            IReadOnlyList<IActorRef> adapterActors)
            : base(observer)
        {
            // All four data arguments must be non-null. Empty strings and empty actor lists are
            // still accepted.
            ArgumentNullException.ThrowIfNull(productInformation);
            ArgumentNullException.ThrowIfNull(partnerId);
            ArgumentNullException.ThrowIfNull(writeNodeInput);
            ArgumentNullException.ThrowIfNull(adapterActors);

            ProductInformation = productInformation;
            WriteNodeInput = writeNodeInput;
            PartnerId = partnerId;
            AdapterActors = adapterActors;
        }

        public IProductInformation ProductInformation { get; }

        public IReadOnlyList<IActorRef> AdapterActors { get; }

        public IWriteNodeInput WriteNodeInput { get; }

        public string PartnerId { get; }
    }
}
