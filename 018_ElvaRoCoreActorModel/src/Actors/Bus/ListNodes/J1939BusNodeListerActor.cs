/*
 * Turns a J1939 node listing done by a child actor into bus-level list-node messages for the
 * requester and this actor's parent. In Idle a request saves the reply target and connection
 * information, sends an empty progress, forwards the request to the child with this actor as reply
 * target and switches to Busy. In Busy each new J1939 node gets the saved connection information,
 * is reported to the requester and sent to the parent for caching. Completion goes to both and
 * returns to Idle.
 */
using Akka.Actor;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListNodes
{
    internal class J1939BusNodeListerActor : ProdComActorBase
    {
        /// <summary>
        /// Set by each request in Idle and read by every Busy handler.
        /// </summary>
        private IActorRef replyTo;
        private readonly IActorRef j1939Actor;
        private readonly Core.Interfaces.ILogService logger;
        private Core.ValueObjects.ArchitectureAggregate.IJ1939ConnectionInformation connectionInformation;

        public J1939BusNodeListerActor(
            Core.Interfaces.ILogService logger)
        {
            ArgumentNullException.ThrowIfNull(logger);
            this.logger = logger;
            // One child is created per actor and reused for every request.
            this.j1939Actor = Context.CreateActor<Core.ActorModel.Actors.Bus.J1939.J1939NodeListerActor>();
            this.Become(() => this.Idle());
        }

        private void Idle()
        {
            this.Receive<Core.ActorModel.Messages.Bus.ListNodes.J1939BusListNodesMessage>(message =>
            {
                // Each request overwrites both fields, so only one listing is served at a time.
                this.replyTo = message.ReplyTo;
                this.connectionInformation = message.ConnectionInformation;
                this.replyTo.Tell(new Core.ActorModel.Messages.Bus.ListNodes.BusListNodesProgressMessage(Core.ActorModel.Domain.EmptyProgress.Instance));
                Core.ActorModel.Messages.Bus.J1939.ListNodes.J1939ListNodesMessage j1939Message = new(
                    message.Connection,
                    Context.Self,
                    message.MessengerCoordinatorActor,
                    message.NodeIds);
                this.j1939Actor.Tell(j1939Message);
                this.Become(() => this.Busy());
            });
        }

        private void Busy()
        {
            // Runs once each time Busy is entered, so the requester sees single-step progress
            // right after the empty progress.
            this.replyTo.Tell(new Core.ActorModel.Messages.Bus.ListNodes.BusListNodesProgressMessage(new Core.ActorModel.Domain.SingleProgress()));
            // Fresh for each request, so duplicate detection only spans the current listing.
            List<Core.ValueObjects.NodeAggregate.INode> nodes = [];
            this.Receive<Core.ActorModel.Messages.Bus.J1939.ListNodes.J1939ListNodesProgressMessage>(message =>
            {
                this.logger.Info($"{nameof(J1939BusNodeListerActor)} Progress: {message.Progress}");
                // A result whose node was already reported, or no result at all, goes to the else
                // branch as progress alone; a new node that is not a J1939 node sends nothing.
                if (message.Result != null
                    && !nodes.Contains(message.Result.Node))
                {
                    if (message.Result.Node is Core.ValueObjects.NodeAggregate.IJ1939Node node)
                    {
                        node.SetConnectionInformation(this.connectionInformation);
                        Core.Interfaces.Results.ListNodesResult result =
                            new ()
                            {
                                Node = node,
                                Progress = message.Progress.Value,
                                Error = message.Error
                            };
                        this.replyTo.Tell(new Core.ActorModel.Messages.Bus.ListNodes.BusListNodesProgressMessage(message.Progress, result));
                        Context.Parent.Tell(new Core.ActorModel.Messages.Bus.ListNodes.BusAddNodeToCacheMessage<Core.ValueObjects.NodeAggregate.IJ1939Node>(node));
                        nodes.Add(node);
                    }
                }
                else
                {
                    Core.Interfaces.Results.ListNodesResult result =
                        new ()
                        {
                            Progress = message.Progress.Value
                        };
                    this.replyTo.Tell(new Core.ActorModel.Messages.Bus.ListNodes.BusListNodesProgressMessage(message.Progress, result));
                }
            });
            // A list request arriving in Busy has no handler here; only the return to Idle accepts
            // the next one.
            this.Receive<Core.ActorModel.Messages.Bus.J1939.ListNodes.J1939ListNodesCompletedMessage>(message =>
            {
                this.logger.Info($"{nameof(J1939BusNodeListerActor)} Completed.");
                Core.ActorModel.Messages.Bus.ListNodes.BusListNodesCompletedMessage result
                    = new (message.Progress);
                this.replyTo.Tell(result);
                Context.Parent.Tell(result);
                this.Become(() => this.Idle());
            });
            // The error goes to both the requester and the parent and the child is stopped, but
            // the behavior stays Busy.
            this.Receive<Core.ActorModel.Messages.ErroredMessage>(message =>
            {
                this.logger.Info($"{nameof(J1939BusNodeListerActor)} Errored: {message.Exception.CreateReport()}");
                this.replyTo.Tell(message);
                Context.Parent.Tell(message);
                this.j1939Actor.Tell(PoisonPill.Instance);
            });
        }
    }
}
