/*
 * Drives an adapter connect request through a chain of child actors, using Akka's Become to switch
 * between states. A connect message first creates the child actors. Then, unless connection
 * information was supplied, it runs architecture detection. Connection selection follows, then the
 * parent creates the bus actors, and finally connections are created. Each step has a waiting
 * state that accepts one self-sent message and a working state that forwards it to a child actor
 * and relays that child's progress, completion or error. The adapter, the child actor references
 * and CompositionProgress are shared across these states, and progress is reported to the original
 * ReplyTo actor.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.Connect;

internal abstract class AdapterConnectorActorBase : ProdComActorBase
{
    /// <summary>
    /// Starting in NotConnected means only a connect message begins the sequence; any other
    /// IMessage is rejected.
    /// </summary>
    protected AdapterConnectorActorBase() => this.NotConnected();

    /// <summary>
    /// Holds one progress entry per child actor, keyed by its actor reference; it is replaced
    /// whenever the child actors are recreated.
    /// </summary>
    protected CompositionProgress CompositionProgress { get; private set; } = new();

    private Core.ValueObjects.AdapterAggregate.IAdapter? adapter;
    private IActorRef? architectureDetectorActor;
    private IActorRef? connectionSelectorActor;
    private IActorRef? connectionCreatorActor;
    /// <summary>
    /// Set by InitializeArchitectureActors and reset to false only on an error, so a failed attempt
    /// gets fresh child actors on the next connect message.
    /// </summary>
    private bool isInitialized;

    protected void NotConnected()
    {
        this.Receive<AdapterConnectMessageBase>(message =>
        {
            // The children must exist before the self-sent message below is forwarded to one of
            // them.
            this.InitializeArchitectureActors(message.ConnectionInformations);

            this.adapter = message.Adapter;

            // For example, a null or empty list runs detection, while a list with entries skips it
            // and sends that list straight to selection.
            if (ShouldDetectArchitecture(message.ConnectionInformations))
            {
                this.Become(() => this.DetectArchitecture(message.ReplyTo, message.InternetConnectivity));

                var detectMessage = new DetectArchitectureMessage(message.Adapter, Context.Self);

                // The message goes to Self so that it is handled by the DetectArchitecture
                // behaviour just installed, which forwards it to the detector.
                this.Self.Tell(detectMessage);
            }
            else
            {
                this.Become(() => this.SelectConnections(message.ReplyTo));

                var selectMessage = new SelectConnectionMessage(message.Adapter,
                    message.ConnectionInformations,
                    Context.Self,
                    message.InternetConnectivity);

                this.Self.Tell(selectMessage);
            }
        });

        // Registered after the connect handler, because Akka matches handlers in registration
        // order; otherwise connect messages would be rejected as well.
        this.Receive<IMessage>(message =>
                this.Sender.Tell(new InvalidStateMessage(message, nameof(this.NotConnected), $"Adapter is NOT connected. {message.GetType().Name}")))
            ;
    }

    /// <summary>
    /// Waits only for the self-sent detect message, then hands it to the detector child.
    /// </summary>
    private void DetectArchitecture(IActorRef replyTo, InternetConnectivityType internetConnectivity)
    {
        this.Receive<DetectArchitectureMessage>(message =>
        {
            this.Become(() => this.DetectingArchitecture(replyTo, internetConnectivity));

            this.architectureDetectorActor.Tell(message);
        });
        ;
    }

    private void DetectingArchitecture(IActorRef replyTo, InternetConnectivityType internetConnectivity)
    {
        this.Receive<DetectArchitectureProgressMessage>(message =>
        {
            // Progress is stored under the detector's reference, so the combined progress sent to
            // replyTo covers all steps.
            this.CompositionProgress.UpdateProgress(this.architectureDetectorActor!, message.Progress);

            var progressMessage = new AdapterConnectProgressMessage(this.CompositionProgress);

            replyTo.Tell(progressMessage);
        });

        this.Receive<DetectArchitectureCompletedMessage>(message =>
        {
            this.CompositionProgress.UpdateProgress(this.architectureDetectorActor!, message.Progress);

            this.Become(() => this.SelectConnections(replyTo));

            // The connection information found by detection, not the empty input, is what
            // selection receives.
            var selectMessage = new SelectConnectionMessage(this.adapter!,
                message.ConnectionInformations,
                Context.Self,
                internetConnectivity);

            this.Self.Tell(selectMessage);

            this.architectureDetectorActor.Tell(PoisonPill.Instance);
        });

        // On failure the actor returns to NotConnected, clears isInitialized, and tells both the
        // requester and the parent. It then stops the detector.
        this.Receive<ErroredMessage>(message =>
        {
            this.CompositionProgress.MarkAsErrored();

            this.Become(this.NotConnected);
            this.isInitialized = false;

            var erroredMessage = new ErroredMessage(message.Exception, this.CompositionProgress);

            replyTo.Tell(erroredMessage);
            Context.Parent.Tell(erroredMessage);

            this.architectureDetectorActor.Tell(PoisonPill.Instance);
        });
    }

    private void SelectConnections(IActorRef replyTo)
    {
        this.Receive<SelectConnectionMessage>(message =>
        {
            this.Become(() => this.SelectingConnections(replyTo));

            this.connectionSelectorActor.Tell(message);
        });
    }

    private void SelectingConnections(IActorRef replyTo)
    {
        this.Receive<SelectConnectionProgressMessage>(message =>
        {
            this.CompositionProgress.UpdateProgress(this.connectionSelectorActor!, message.Progress);

            var progressMessage = new AdapterConnectProgressMessage(this.CompositionProgress);

            replyTo.Tell(progressMessage);
        });

        this.Receive<SelectConnectionCompletedMessage>(message =>
        {
            this.CompositionProgress.UpdateProgress(this.connectionSelectorActor!, message.Progress);

            var progressMessage = new AdapterConnectProgressMessage(this.CompositionProgress);

            replyTo.Tell(progressMessage);

            // Unlike the other steps, this state waits for a
            // CreateBusConnectionActorsCompletedMessage, which the adapter actor (the parent, which
            // creates the bus actors) answers to the create message below.
            this.Become(() => this.CreateConnections(replyTo));

            // The parent builds the bus actors for the selected connections and replies to Self.
            var createMessage =
                new CreateBusConnectionActorsMessage(message.SelectedConnections, Context.Self);


            Context.Parent.Tell(createMessage);
        });

        this.Receive<ErroredMessage>(message =>
        {
            this.CompositionProgress.MarkAsErrored();

            this.Become(this.NotConnected);
            this.isInitialized = false;

            var erroredMessage = new ErroredMessage(message.Exception, this.CompositionProgress);

            replyTo.Tell(erroredMessage);
            Context.Parent.Tell(erroredMessage);

            this.connectionSelectorActor.Tell(PoisonPill.Instance);
        });
    }

    private void CreateConnections(IActorRef replyTo)
    {
        this.Receive<CreateBusConnectionActorsCompletedMessage>(message =>
        {
            this.Become(() => this.CreatingConnections(replyTo));

            // For example, if two CAN connection keys are present and one has IsDoipSupported set,
            // the result is true even when HasDoipCapability is false.
            bool waitBeforeConnecting = message.HasDoipCapability ||
                                        message.BusConnectionActors.Any(k =>
                                            k.Key is IIso15765CanConnectionInformation { IsDoipSupported: true });

            this.connectionCreatorActor.Tell(
                new CreateConnectionsMessage(this.adapter!, message.BusConnectionActors, Context.Self,
                    waitBeforeConnecting));
        });
    }

    private void CreatingConnections(IActorRef replyTo)
    {
        this.Receive<CreateConnectionsProgressMessage>(message =>
        {
            this.CompositionProgress.UpdateProgress(this.connectionCreatorActor!, message.Progress);

            var progressMessage = new AdapterConnectProgressMessage(this.CompositionProgress);

            replyTo.Tell(progressMessage);
        });

        this.Receive<CreateConnectionsCompletedMessage>(message =>
        {
            // The parent is told before the switch to Connected; the copy sent to Self afterwards
            // is absorbed by Connected.
            this.CompositionProgress.MarkAsCompleted();

            var completedMessage = new AdapterConnectCompletedMessage(this.CompositionProgress,
                this.adapter!,
                message.BusActors,
                Context.Parent,
                replyTo);

            Context.Parent.Tell(completedMessage);

            this.Become(this.Connected);

            this.connectionCreatorActor.Tell(PoisonPill.Instance);

            this.Self.Tell(completedMessage);
        });

        this.Receive<ErroredMessage>(message =>
        {
            // In this error handler, the state is reset before the progress is marked errored,
            // which is the reverse of the order used by the other two error handlers.
            this.Become(this.NotConnected);
            this.isInitialized = false;

            this.CompositionProgress.MarkAsErrored();

            var erroredMessage = new ErroredMessage(message.Exception, this.CompositionProgress);

            replyTo.Tell(erroredMessage);
            Context.Parent.Tell(erroredMessage);

            this.connectionCreatorActor.Tell(PoisonPill.Instance);
        });
    }

    private void Connected()
    {
        // The only handler in Connected; it consumes the completion message the actor sends
        // itself.
        this.Receive<AdapterConnectCompletedMessage>(_ => { });
    }

    protected static bool ShouldDetectArchitecture(IReadOnlyList<IConnectionInformation>? connectionInformations)
    {
        // True for null or for a list with no entries.
        return connectionInformations == null || !connectionInformations.Any();
    }

    protected void InitializeArchitectureActors(IReadOnlyList<IConnectionInformation>? connectionInformations)
    {
        // A second connect without an intervening error keeps the existing children and progress.
        if (this.isInitialized)
            return;

        // Any earlier children are stopped, and the progress object is replaced so their entries
        // drop out.
        this.architectureDetectorActor?.Tell(PoisonPill.Instance);
        this.connectionSelectorActor?.Tell(PoisonPill.Instance);
        this.connectionCreatorActor?.Tell(PoisonPill.Instance);
        this.CompositionProgress = new();

        if (ShouldDetectArchitecture(connectionInformations))
        {
            this.architectureDetectorActor = Context.CreateActor<ArchitectureDetectorActor>();

            // The detector is only created when detection will run, so the progress holds two or
            // three entries.
            this.CompositionProgress.AddProgress(this.architectureDetectorActor, EmptyProgress.Instance);
        }

        this.connectionSelectorActor = Context.CreateActor<ConnectionSelectorActor>();

        this.CompositionProgress.AddProgress(this.connectionSelectorActor, EmptyProgress.Instance);

        this.connectionCreatorActor = Context.CreateActor<ConnectionCreatorActor>();

        this.CompositionProgress.AddProgress(this.connectionCreatorActor, EmptyProgress.Instance);

        this.isInitialized = true;
    }
}
