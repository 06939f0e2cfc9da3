/*
 * Sovd form of the routine request, keyed by INodeName. It holds the reply target, partner id,
 * product information, routine code, node, value and cancellation token. Depending on the
 * constructor, it also holds the Sovd connection information, the connection and a node actor. Two
 * constructors chain: the short one reads the routine and checks replyTo, productInformation and
 * routine. The second adds required connection information and an optional node actor, but no
 * connection. The third stands alone, takes the routine's parts as separate values and also
 * requires the Sovd connection.
 */
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine
{
    internal class SovdBusExecuteRoutineMessage : MessageBase
    {
        //Composition
        public SovdBusExecuteRoutineMessage(
            IActorRef replyTo,
            string partnerId,
            IProductInformation productInformation,
            IRoutine<INodeName> routine,
            CancellationToken cancellationToken
            )
        {
            ArgumentNullException.ThrowIfNull(replyTo, nameof(replyTo));
            ArgumentNullException.ThrowIfNull(productInformation, nameof(productInformation));
            // Checked here, so a null routine surfaces as ArgumentNullException before any of its
            // properties are read.
            ArgumentNullException.ThrowIfNull(routine, nameof(routine));

            ReplyTo = replyTo;
            PartnerId = partnerId;
            ProductInformation = productInformation;

            // Unlike the generic bus routine message, this one does not take Pcmd, IsBendix or
            // RequiresManualStop from the routine.
            RoutineCode = routine.RoutineCode;
            NodeId = routine.NodeId;
            Value = routine.Value;

            CancellationToken = cancellationToken;
        }

        //Composition
        public SovdBusExecuteRoutineMessage(
            IActorRef replyTo,
            ISovdConnectionInformation connectionInformation,
            IProductInformation productInformation,
            string partnerId,
            IRoutine<INodeName> routine,
            CancellationToken cancellationToken,
            IActorRef nodeActor = null
            ) : this(replyTo, partnerId, productInformation, routine, cancellationToken)
        {
            // SovdConnection stays null on this path; only the third constructor sets it.
            ArgumentNullException.ThrowIfNull(connectionInformation, nameof(connectionInformation));

            ConnectionInformation = connectionInformation;
            NodeActor = nodeActor;
        }

        public SovdBusExecuteRoutineMessage(
            IActorRef replyTo,
            ISovdConnection sovdConnection,
            ISovdConnectionInformation connectionInformation,
            IProductInformation productInformation,
            string partnerId,
            string routineCode,
            INodeName nodeId,
            IValue value,
            CancellationToken cancellationToken,
            IActorRef nodeActor = null
            )
        {
            // Does not chain, so it repeats the checks itself. routineCode, nodeId, value and
            // partnerId are stored without checks.
            ArgumentNullException.ThrowIfNull(replyTo, nameof(replyTo));
            ArgumentNullException.ThrowIfNull(sovdConnection, nameof(sovdConnection));
            ArgumentNullException.ThrowIfNull(connectionInformation, nameof(connectionInformation));
            ArgumentNullException.ThrowIfNull(productInformation, nameof(productInformation));

            ReplyTo = replyTo;
            SovdConnection = sovdConnection;
            ConnectionInformation = connectionInformation;
            ProductInformation = productInformation;
            PartnerId = partnerId;
            RoutineCode = routineCode;
            NodeId = nodeId;
            Value = value;
            CancellationToken = cancellationToken;
            // Null unless the caller passes a node actor.
            NodeActor = nodeActor;
        }

        public IActorRef ReplyTo { get; }
        public ISovdConnection SovdConnection { get; }
        public ISovdConnectionInformation ConnectionInformation { get; }
        public IProductInformation ProductInformation { get; }
        public string PartnerId { get; }

        public string RoutineCode { get; }
        public INodeName NodeId { get; }
        public IValue Value { get; }
        public IActorRef NodeActor { get; }
        public CancellationToken CancellationToken { get; }
    }
}
