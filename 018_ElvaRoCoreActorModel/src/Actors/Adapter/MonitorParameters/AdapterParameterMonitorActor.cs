/*
 * Splits a monitor-parameters request by bus protocol, sends one bus message to each bus actor of
 * a requested protocol, and merges their replies into one progress stream for the requester. The
 * actor starts in Idle. There it handles an AdapterMonitorParametersMessage by grouping the inputs
 * by the runtime type of their node id, pairing each group with the bus actors of that protocol,
 * and switching to Busy. Busy shares the compositionProgress created in Idle. It updates that
 * progress from each bus actor's progress, completion and error messages and relays the combined
 * state to the requester, and also to the parent when the parent is a different actor.
 */
namespace ElvaRo.Core.ActorModel.Actors.Adapter.MonitorParameters;

using global::ElvaRo.Core.ActorModel.Actors;
using global::ElvaRo.Core.ActorModel.Domain;
using global::ElvaRo.Core.ActorModel.Interfaces;
using global::ElvaRo.Core.ActorModel.Messages;
using global::ElvaRo.Core.ActorModel.Messages.Adapter.MonitorParameters;
using global::ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters;
using global::ElvaRo.Core.Exceptions;
using global::ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using global::ElvaRo.Core.ValueObjects.NodeAggregate;
using global::ElvaRo.Core.ValueObjects.ParameterAggregate;
using global::ElvaRo.Core.ValueObjects.ProductAggregate;

using global::Akka.Actor;

using static global::Akka.Actor.ActorRefImplicitSenderExtensions;

internal class AdapterParameterMonitorActor : ProdComActorBase
{
    /// <summary>
    /// Assigned in Idle before the switch to Busy, with one slot per selected bus actor. Only the
    /// Busy handlers read it.
    /// </summary>
    private CompositionProgress compositionProgress = null!;

    public AdapterParameterMonitorActor()
    {
        // Installs the Idle handlers, so a new actor reacts only to
        // AdapterMonitorParametersMessage.
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<AdapterMonitorParametersMessage>(message =>
        {
            IReadOnlyDictionary<ProtocolType, IReadOnlyList<IMonitorParameterInput>> groupedMonitorParameterInput =
                GroupMonitorParametersInput(message.MonitorParameterInputs);

            // The keys hold only protocols that have at least one input, because
            // GroupMonitorParametersInput skips empty groups.
            List<ProtocolType> protocols = [.. groupedMonitorParameterInput.Keys];

            // Example: two inputs with INodeName ids and one with an IMid id give the groups
            // Iso15765, Sovd and J1587. If the bus actors are one Iso15765 actor and one J1939
            // actor, only the Iso15765 actor is kept.
            List<KeyValuePair<IConnectionInformation, IActorRef>> busActors =
            [
                .. message.BusActors
                    .Where(ba => protocols.Contains(ba.Key.ProtocolType))
            ];

            // No bus actor serves any requested protocol. The requester gets an error that lists
            // the protocols, the actor stays in Idle, and compositionProgress is not created.
            if (busActors.IsNullOrEmpty())
            {
                message.ReplyTo.Tell(
                    new ErroredMessage(
                        new SupportedProtocolsNotFoundException(protocols),
                        ErroredProgress.Instance));

                return;
            }

            // Sized by the number of bus actors, which sets how many of them must report before
            // the status can count as finished.
            compositionProgress = new CompositionProgress(busActors.Count);

            // Each bus message carries Self as its reply target, so answers reach the Busy
            // handlers. The lookup by ProtocolType finds a group because busActors were filtered
            // on the same keys.
            List<(IActorRef BusActor, IMessage Message)> busActorAndMessagesToSend = [..
                busActors
                    .Select(ba => new
                    {
                        ba,
                        m = CreateBusMonitorParametersMessage(
                            ba.Key,
                            Self,
                            message.PartnerId,
                            message.ProductInformation,
                            message.MonitoringInterval,
                            groupedMonitorParameterInput[ba.Key.ProtocolType],
                            message.CancellationToken)
                    })
                    .Where(wm => wm.m is not null)
                    .Select(wm => (wm.ba.Value, wm.m))
            ];

            foreach ((IActorRef BusActor, IMessage Message) in busActorAndMessagesToSend)
            {
                BusActor.Tell(Message);
            }

            // The closure captures replyTo, so every later report goes to the original requester.
            Become(() => Busy(message.ReplyTo));

            return;
        });
    }

    private void Busy(IActorRef replyTo)
    {
        Receive<ErroredMessage>(message =>
        {
            // Records the error. The status check below decides whether the whole composition now
            // counts as errored and is reported.
            compositionProgress.MarkAsErrored();

            if(compositionProgress.Status is ProgressStatus.Errored)
            {
                ErroredMessage erroredMessage
                    = new ErroredMessage(message.Exception, compositionProgress);

                replyTo.Tell(erroredMessage);
                // Keeps the parent from receiving the same message twice when the parent is itself
                // the requester.
                if (!Context.Parent.Equals(replyTo))
                {
                    Context.Parent.Tell(erroredMessage);
                }
            }

            return;
        });

        Receive<BusMonitorParametersProgressMessage>(message =>
        {
            // Sender identifies which bus actor reported, so only that actor's share of the
            // progress is updated.
            compositionProgress.UpdateProgress(Sender, message.Progress);

            // Each bus progress update is forwarded with its value, wrapped with the combined
            // progress.
            replyTo.Tell(new AdapterMonitorParametersProgressMessage(compositionProgress, message.Value));

            return;
        });

        Receive<BusMonitorParametersCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            // A completion from one bus actor produces only a progress message, without a value,
            // until the combined status is finished.
            if (!compositionProgress.Status.IsFinished())
            {
                replyTo.Tell(new AdapterMonitorParametersProgressMessage(compositionProgress));

                return;
            }

            AdapterMonitorParametersCompletedMessage completedMessage
                = new AdapterMonitorParametersCompletedMessage(compositionProgress);

            replyTo.Tell(completedMessage);
            // Same check as for errors, so a parent that is also the requester gets the completion
            // once.
            if (!Context.Parent.Equals(replyTo))
            {
                Context.Parent.Tell(completedMessage);
            }
        });
    }

    /// <summary>
    /// Each filter runs over the full input list, so one input can fall into more than one group.
    /// Iso15765 and Sovd both select INodeName ids and therefore get the same inputs.
    /// </summary>
    private static IReadOnlyDictionary<ProtocolType, IReadOnlyList<IMonitorParameterInput>> GroupMonitorParametersInput(
        IReadOnlyList<IMonitorParameterInput> monitorParameterInputs)
    {
        Dictionary<ProtocolType, IReadOnlyList<IMonitorParameterInput>> groupedMonitorParameterInput = [];

        IReadOnlyList<IMonitorParameterInput> iso15765MonitorParameterInputs = FilterIso15765MonitorParameters(monitorParameterInputs);
        if (!iso15765MonitorParameterInputs.IsNullOrEmpty())
        {
            groupedMonitorParameterInput.Add(ProtocolType.Iso15765, iso15765MonitorParameterInputs);
        }

        IReadOnlyList<IMonitorParameterInput> j1587MonitorParameterInputs = FilterJ1587MonitorParameters(monitorParameterInputs);
        if (!j1587MonitorParameterInputs.IsNullOrEmpty())
        {
            groupedMonitorParameterInput.Add(ProtocolType.J1587, j1587MonitorParameterInputs);
        }

        IReadOnlyList<IMonitorParameterInput> j1939MonitorParameterInputs = FilterJ1939MonitorParameters(monitorParameterInputs);
        if (!j1939MonitorParameterInputs.IsNullOrEmpty())
        {
            groupedMonitorParameterInput.Add(ProtocolType.J1939, j1939MonitorParameterInputs);
        }

        IReadOnlyList<IMonitorParameterInput> sovdMonitorParameterInputs = FilterSovdMonitorParameters(monitorParameterInputs);
        if (!sovdMonitorParameterInputs.IsNullOrEmpty())
        {
            groupedMonitorParameterInput.Add(ProtocolType.Sovd, sovdMonitorParameterInputs);
        }

        return groupedMonitorParameterInput;
    }

    private static IReadOnlyList<IMonitorParameterInput> FilterIso15765MonitorParameters(
        IReadOnlyList<IMonitorParameterInput> listParameterInputs)
    {
        return FilterMonitorParameters<INodeName>(listParameterInputs);
    }

    private static IReadOnlyList<IMonitorParameterInput> FilterJ1587MonitorParameters(
        IReadOnlyList<IMonitorParameterInput> listParameterInputs)
    {
        return FilterMonitorParameters<IMid>(listParameterInputs);
    }

    private static IReadOnlyList<IMonitorParameterInput> FilterJ1939MonitorParameters(
        IReadOnlyList<IMonitorParameterInput> listParameterInputs)
    {
        return FilterMonitorParameters<IJ1939NodeId>(listParameterInputs);
    }

    private static IReadOnlyList<IMonitorParameterInput> FilterSovdMonitorParameters(
        IReadOnlyList<IMonitorParameterInput> listParameterInputs)
    {
        return FilterMonitorParameters<INodeName>(listParameterInputs);
    }

    /// <summary>
    /// Keeps the inputs whose node id has the runtime type TNodeId and copies their ParameterIds
    /// and NodeId into new MonitorParameterInput objects. Returns an empty list when none match.
    /// </summary>
    private static IReadOnlyList<IMonitorParameterInput> FilterMonitorParameters<TNodeId>(
        IReadOnlyList<IMonitorParameterInput> monitorParameterInputs)
        where TNodeId : INodeId
    {
        List<IMonitorParameterInput> monitorParameterInputList = [];

        List<MonitorParameterInput> filteredMonitorParameterInputs =
        [
            ..monitorParameterInputs
                .Where(pi => pi.NodeId is TNodeId)
                .Select(pi => new MonitorParameterInput
                {
                    ParameterIds = pi.ParameterIds,
                    NodeId = pi.NodeId,
                })
        ];

        monitorParameterInputList.AddRange(filteredMonitorParameterInputs);

        return monitorParameterInputList;
    }

    private static IMessage CreateBusMonitorParametersMessage(
        IConnectionInformation connectionInformation,
        IActorRef replyTo,
        string partnerId,
        IProductInformation productInformation,
        TimeSpan monitoringInterval,
        IReadOnlyList<IMonitorParameterInput> monitorParameterInputs,
        CancellationToken cancellationToken)
    {
        // Arms are tried in order, so a connection that matches ISovdConnectionInformation and
        // another interface gets the SOVD message. Any other connection type throws inside the
        // Idle handler, before any bus actor is told.
        return connectionInformation switch
        {
            ISovdConnectionInformation
                => new SovdBusMonitorParameterMessage(
                    replyTo,
                    partnerId,
                    productInformation,
                    cancellationToken,
                    monitoringInterval,
                    monitorParameterInputs),

            IIso15765ConnectionInformation
                => new BusMonitorParametersMessage<IIso15765CanNode>(
                    replyTo,
                    partnerId,
                    productInformation,
                    cancellationToken,
                    monitoringInterval,
                    monitorParameterInputs),

            IJ1587ConnectionInformation
                => new BusMonitorParametersMessage<IJ1587Node>(
                    replyTo,
                    partnerId,
                    productInformation,
                    cancellationToken,
                    monitoringInterval,
                    monitorParameterInputs),

            IJ1939ConnectionInformation
                => new BusMonitorParametersMessage<IJ1939Node>(
                    replyTo,
                    partnerId,
                    productInformation,
                    cancellationToken,
                    monitoringInterval,
                    monitorParameterInputs),

            _ => throw new ArgumentOutOfRangeException(
                nameof(connectionInformation),
                $"{connectionInformation.ProtocolType} is NOT supported")
        };
    }
}
