/*
 * Runs one diagnostic node as an actor that keeps the node's latest cached description and hands
 * each work request to a new child actor picked by the node's protocol type. Each forwarded
 * request is rebuilt with the cached node filled in, so a cache-information message must arrive
 * before any work request. A list-parameter request moves the actor into a busy state. There,
 * further requests are stashed until the lister child reports completion, cancellation or an
 * error. Other request kinds are forwarded without that gate, and every control request shares one
 * parameter cache owned by this actor.
 */
using Akka.Actor;
using AutoMapper;
using ElvaRo.Core.ActorModel.Actors.Bus.ControlParameters;
using ElvaRo.Core.ActorModel.Actors.Node.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Actors.Node.ListFaults;
using ElvaRo.Core.ActorModel.Actors.Node.ListParameters;
using ElvaRo.Core.ActorModel.Actors.Node.MonitorParameters;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Node;
using ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Node.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Node.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Node.MonitorParameters;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ProdComOnline.Types;
using Sovd.Types;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters;

namespace ElvaRo.Core.ActorModel.Actors.Node
{
    /// <summary>
    /// Subclasses fix the node type and decide how an execute-routine request is specialised for
    /// it.
    /// </summary>
    internal abstract class NodeActorBase<TNode> : ProdComActorBase where TNode : INode
    {
        private readonly ILogService logService;

        protected NodeActorBase([DisallowNull] ILogService logService)
        {
            ArgumentNullException.ThrowIfNull(logService);
            this.logService = logService;
        }

        protected TNode Node { get; private set; }

        /// <summary>
        /// Handed by reference to every controller child, so control actions outlive a single
        /// request; a concurrent dictionary lets children on their own threads use it at the same
        /// time.
        /// </summary>
        protected IDictionary<IParameterId, ControlAction> NodeControlParameterCache { get; } = new ConcurrentDictionary<IParameterId, ControlAction>();

        protected abstract NodeExecuteRoutineMessage<TNode> CreateNodeExecuteRoutineMessage(NodeExecuteRoutineMessage message, TNode node);

        protected override void PreStart()
        {
            // Become calls Idle, which registers the idle handlers; at start the stash is empty,
            // so its unstash step does nothing.
            Become(() => Idle());
        }

        private void Idle()
        {
            Receive<NodeCacheInformationMessage<TNode>>(NodeCacheInformationMessage =>
            {
                // Replaces the node used by every later request; until this arrives Node holds its
                // default value and matches no factory case.
                Node = NodeCacheInformationMessage.Node;
            });
            Receive<NodeExecuteRoutineMessage>(NodeExecuteRoutineMessage =>
            {
                var nodeExecuteRoutineActor = CreateNodeRoutineExecutorActor();
                // The node comes from this actor's cache rather than the incoming message, and the
                // subclass chooses the concrete message type.
                var message = CreateNodeExecuteRoutineMessage(NodeExecuteRoutineMessage, Node);
                nodeExecuteRoutineActor.Tell(message);
            });
            Receive<NodeMonitorParametersMessage<TNode>>(NodeMonitorParameterMessage =>
            {
                var actor = CreateNodeParameterMonitorActor();
                // Copies every field of the request except the node, which is swapped for the
                // cached one.
                var message = new NodeMonitorParametersMessage<TNode>(NodeMonitorParameterMessage.ReplyTo,
                    NodeMonitorParameterMessage.Connection, NodeMonitorParameterMessage.ConnectionInformation,
                    NodeMonitorParameterMessage.ProductInformation, NodeMonitorParameterMessage.PartnerId, Node,
                    NodeMonitorParameterMessage.Parameters, NodeMonitorParameterMessage.MonitoringInterval,
                    NodeMonitorParameterMessage.CancellationToken);
                actor.Tell(message);
            });
            Receive<NodeListParametersMessage>(message =>
            {
                var nodeParameterListerActor = CreateNodeParameterListerActor();
                // Only listing switches to Busy, and it does so before sending, so the next
                // messages this actor handles go to the Busy handlers until the lister reports
                // back.
                Become(() => Busy(nodeParameterListerActor));
                var nodeListParametersMessage =
                    new NodeListParametersMessage(message.ReplyTo, message.Connection,
                        message.ConnectionInformation, message.ProductInformation, message.PartnerId,
                        message.ListParameterInput, Node, message.ParameterProperty, message.DisableDtcControl);
                nodeParameterListerActor.Tell(nodeListParametersMessage);
            });
            Receive<NodeControlParametersMessage<TNode>>(message =>
            {
                var nodeParameterControllerActor = CreateNodeParameterControllerActor();
                // The shared cache goes out with each request, so every controller child works on
                // the same dictionary.
                var nodeMessage = new NodeControlParametersMessage<TNode>(message.ReplyTo, message.Connection,
                    message.PartnerId, message.ConnectionInformation, message.ProductInformation, Node,
                    message.ControlParameterInputs, NodeControlParameterCache);
                nodeParameterControllerActor.Tell(nodeMessage);
            });
            Receive<NodeListFaultsMessage<TNode>>(message =>
            {
                var nodeFaultListerActor = CreateNodeFaultListerActor();

                var nodeListFaultsMessage = new NodeListFaultsMessage<TNode>(
                    message.ReplyTo, message.FaultsFilter, message.ShouldReadExtendedData, message.FaultIdentifiers,
                    message.ShouldReadSnapshot, Node, message.Connection, message.ConnectionInformation, message.ProductInformation);
                nodeFaultListerActor.Tell(nodeListFaultsMessage);
            });
            // In Idle a completion is accepted and dropped, and the sender is not stopped.
            Receive<CompletedMessage>(_ =>
            {
            });
            if (Stash.NonEmpty)
            {
                logService.Debug("Unstashing messages");
            }

            // Runs on every entry to Idle, so requests stashed while Busy are replayed against
            // these handlers in the order they arrived.
            Stash.UnstashAll();
        }

        private void Busy(IActorRef workingActor)
        {
            Receive<CompletedMessage>(message =>
            {
                // Only the tracked lister's report ends Busy; a report from another child leaves
                // the state unchanged.
                if (Sender.Equals(workingActor))
                {
                    Become(() => Idle());
                }

                // Every completing sender is stopped, whether or not it is the tracked lister.
                Sender.Tell(PoisonPill.Instance);
            });
            Receive<CancelMessage>(_ =>
            {
                // Unlike completion and error, a cancellation ends Busy without stopping the
                // sender.
                if (Sender.Equals(workingActor))
                {
                    Become(() => Idle());
                }
            });
            Receive<ErroredMessage>(message =>
            {
                if (Sender.Equals(workingActor))
                {
                    Become(() => Idle());
                }

                Sender.Tell(PoisonPill.Instance);
            });
            //potential idle messages --> stash them!
            Receive<IMessage>(message =>
            {
                // Registered after the three handlers above; Akka tries handlers in registration
                // order, so those handle any message they match before this catch-all stashes it.
                logService.Debug($"Stashing message: {message.GetType().Name}");
                Stash.Stash();
            });
        }

        private IActorRef CreateNodeRoutineExecutorActor()
        {
            // Matches concrete node classes in the listed order and returns on the first match; an
            // unsupported kind throws inside the calling message handler.
            switch (Node)
            {
                case J1939Node:
                    return Context.CreateActor<J1939NodeRoutineExecutorActor>();
                case Iso15765CanNode:
                    return Context.CreateActor<Iso15765NodeRoutineExecutorActor>();
                case J1587Node:
                    return Context.CreateActor<J1587NodeRoutineExecutorActor>();
                default: throw new ArgumentOutOfRangeException($"Execute Routine is NOT supported for {Node.Id.Protocol} protocol");
            }
        }

        private IActorRef CreateNodeParameterMonitorActor()
        {
            // Monitor and list factories match on interfaces rather than classes, so any node
            // implementing one of the two interfaces qualifies.
            switch (Node)
            {
                case IIso15765CanNode:
                    return Context.CreateActor<Iso15765NodeParameterMonitorActor>();
                case IJ1587Node:
                    return Context.CreateActor<J1587NodeParameterMonitorActor>();
                default: throw new NotSupportedException($"Monitor parameter is NOT supported for {Node.Id.Protocol} protocol");
            }
        }

        private IActorRef CreateNodeParameterListerActor()
        {
            switch (Node)
            {
                case IIso15765CanNode:
                    return Context.CreateActor<Iso15765NodeParameterListerActor>();
                case IJ1587Node:
                    return Context.CreateActor<J1587NodeParameterListerActor>();
                default: throw new NotSupportedException($"List Parameter is NOT supported for {Node.Id.Protocol} protocol");
            }
        }

        private IActorRef CreateNodeParameterControllerActor()
        {
            switch (Node)
            {
                case J1939Node:
                    return Context.CreateActor<J1939NodeParameterControllerActor>();
                case Iso15765CanNode:
                    return Context.CreateActor<Iso15765NodeParameterControllerActor>();
                case J1587Node:
                    return Context.CreateActor<J1587NodeParameterControllerActor>();
                default: throw new ArgumentOutOfRangeException($"Control Parameter is NOT supported for {Node.Id.Protocol} protocol");
            }
        }

        private IActorRef CreateNodeFaultListerActor()
        {
            // Only two node classes have a fault lister; any other node reaches the throwing
            // branch.
            switch (Node)
            {
                case J1587Node:
                    return Context.CreateActor<J1587NodeFaultListerActor>();
                case Iso15765CanNode:
                    return Context.CreateActor<Iso15765NodeFaultListerActor>();
                default: throw new ArgumentOutOfRangeException($"List Faults is NOT supported for {Node.Id.Protocol} protocol");
            }
        }
    }
}
