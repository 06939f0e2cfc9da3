/*
 * Requests a control-parameters run on a bus for nodes of type TNode. The base class holds what
 * every request needs: the reply target, the partner id, the product information and optional
 * inputs. It rejects a null reply target or partner id. The derived message's short constructor
 * builds only that core. The long constructor chains to it, then adds a required connection, its
 * connection information and an optional map from each node to the actor that serves it.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters
{
    internal class BusControlParametersMessage<TNode> : BusControlParametersMessageBase<TNode>
        where TNode : INode
    {
        //Composition
        public BusControlParametersMessage(
            IActorRef replyTo,
            string partnerId,
            IProductInformation productInformation,
            IReadOnlyList<IControlParameterInput> controlParameterInputs = null
        ) : base(replyTo, partnerId, productInformation, controlParameterInputs)
        {
        }

        //Composition
        public BusControlParametersMessage(
            IActorRef replyTo,
            IConnection connection,
            string partnerId,
            IConnectionInformation connectionInformation,
            IProductInformation productInformation,
            IReadOnlyList<IControlParameterInput> controlParameterInputs = null,
            IReadOnlyDictionary<TNode, IActorRef> nodeActors = null
        ) : this(replyTo, partnerId, productInformation, controlParameterInputs)
        {
            // Runs after the chained constructor, so a null replyTo or partnerId is reported
            // before a null connection.
            ArgumentNullException.ThrowIfNull(connection, nameof(connection));

            Connection = connection;
            ConnectionInformation = connectionInformation;
            NodeActors = nodeActors;
        }

        public IConnection Connection { get; }
        public IConnectionInformation ConnectionInformation { get; }
        /// <summary>
        /// Null unless the caller supplies the map. The short constructor never sets this property,
        /// nor Connection or ConnectionInformation.
        /// </summary>
        public IReadOnlyDictionary<TNode, IActorRef> NodeActors { get; }
    }


    /// <summary>
    /// Not abstract, but its only constructor is protected, so instances come only from subclasses
    /// such as BusControlParametersMessage and SovdBusControlParametersMessage.
    /// </summary>
    internal class BusControlParametersMessageBase<TNode> : MessageBase
        where TNode : INode
    {
        protected BusControlParametersMessageBase(
            IActorRef replyTo,
            string partnerId,
            IProductInformation productInformation,
            IReadOnlyList<IControlParameterInput> controlParameterInputs = null)
        {
            ArgumentNullException.ThrowIfNull(replyTo, nameof(replyTo));
            ArgumentNullException.ThrowIfNull(partnerId, nameof(partnerId));

            ReplyTo = replyTo;
            PartnerId = partnerId;
            ProductInformation = productInformation;
            // Optional and stored as given, so it may be null.
            ControlParameterInputs = controlParameterInputs;
        }

        public IActorRef ReplyTo { get; }
        public IProductInformation ProductInformation { get; }
        public string PartnerId { get; }
        public IReadOnlyList<IControlParameterInput> ControlParameterInputs { get; }
    }
}
