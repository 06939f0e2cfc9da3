/*
 * Asks for control parameters to be handled on one node of type TNode, the single-node counterpart
 * of the bus request. The short constructor stores the reply target, partner id, product
 * information and optional inputs, and checks only replyTo. The long constructor chains to it,
 * requires a connection, and adds the connection information, the node itself and an optional
 * cache that maps parameter ids to control actions.
 */
using ControlAction = ElvaRo.Core.ValueObjects.ParameterAggregate.ControlAction;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;
using System;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters
{
    internal class NodeControlParametersMessage<TNode> : MessageBase where TNode : ValueObjects.NodeAggregate.INode
    {
        //Composition
        public NodeControlParametersMessage(
            IActorRef replyTo,
            string partnerId,
            IProductInformation productInformation,
            IReadOnlyList<IControlParameterInput> controlParameterInputs = null
            )
        {
            ArgumentNullException.ThrowIfNull(replyTo, nameof(replyTo));

            ReplyTo = replyTo;
            // Unlike the bus-level base, this constructor does not check partnerId, so it may be
            // null.
            PartnerId = partnerId;
            ProductInformation = productInformation;
            ControlParameterInputs = controlParameterInputs;
        }

        //Composition
        public NodeControlParametersMessage(
            IActorRef replyTo,
            IConnection connection,
            string partnerId,
            IConnectionInformation connectionInformation,
            IProductInformation productInformation,
            TNode node,
            IReadOnlyList<IControlParameterInput> controlParameterInputs = null,
            IDictionary<IParameterId, ControlAction> nodeControlParameterCache = null
            ) : this(replyTo, partnerId, productInformation, controlParameterInputs)
        {
            // Checked after the chained constructor has already validated replyTo.
            ArgumentNullException.ThrowIfNull(connection, nameof(connection));

            Connection = connection;
            ConnectionInformation = connectionInformation;
            Node = node;
            // The dictionary reference is stored as given, not copied. Entries a receiver adds or
            // changes are therefore visible to anyone holding the same dictionary. It may be null.
            NodeControlParameterCache = nodeControlParameterCache;
        }

        public IActorRef ReplyTo { get; }
        public IConnection Connection { get; }
        public IConnectionInformation ConnectionInformation { get; }
        public IProductInformation ProductInformation { get; }
        public string PartnerId { get; }
        public IReadOnlyList<IControlParameterInput> ControlParameterInputs { get; }
        public TNode Node { get; }
        public IDictionary<IParameterId, ControlAction> NodeControlParameterCache { get; }
    }
}
