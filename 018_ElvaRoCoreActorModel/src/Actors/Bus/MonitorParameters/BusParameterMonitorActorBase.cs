using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Akka;
using Akka.Actor;
using Akka.Util.Internal;
using ElvaRo.ApciPlusWrapper.Commands.Parameter;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.Node.MonitorParameters;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.MonitorParameters;

/// <summary>
/// Abstract base class for DiagBus/CBFStat parameter monitor actors using the Template Method pattern.
/// Contains common message handling logic while allowing derived classes to customize parameter filtering
/// and parameter response processing.
/// </summary>
/// <typeparam name="TNode">The specific interface type of the bus node (e.g., IDiagBus, ICBFStat)</typeparam>
/// <typeparam name="TResponse">The specific ApciPlus parameter response type the implementing class defines response handling for. 
/// <para>
/// [<see cref="IReadParameterResponse"/> or <see cref="IReadParameterServiceTableResponse"/>]
/// </para></typeparam>
internal abstract class BusParameterMonitorActorBase<TNode, TResponse> : ProdComActorBase
    where TNode : INode
    where TResponse : IParameterResponse
{
    /// <summary>
    /// Initializes the Akka.NET actor with the specified ApciPlus and mapper services, sets the initial state, and defines message handling behavior.
    /// </summary>
    /// <param name="apciPlusService">The ApciPlus service instance used for device communication operations. Must not be <see langword="null"/>.</param>
    /// <param name="mapperService">The mapper service instance used for object mapping throughout the actor lifecycle. Must not be <see
    /// langword="null"/>.</param>
    protected BusParameterMonitorActorBase(
        IApciPlusService apciPlusService,
        IMapperService mapperService)
    {
        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(mapperService);
        ApciPlusService = apciPlusService;
        MapperService = mapperService;
        // Start directly in Idle state
        Become(Idle);
    }

    /// <summary>
    /// Progress and workingActors are never reset, so values and registered actors build up across
    /// runs if this actor is reused.
    /// </summary>
    private readonly CompositionProgress progress = new();
    private readonly List<IActorRef> workingActors = [];

    /// <summary>
    /// Gets the ApciPlus service instance used to perform device communication operations.
    /// </summary> 
    protected IApciPlusService ApciPlusService { get; private set; }

    /// <summary>
    /// Gets the mapper service instance used to map between different object types.
    /// </summary>
    protected IMapperService MapperService { get; private set; }

    /// <summary>
    /// Idle state - entry point for monitor operations.
    /// Accepts BusMonitorParametersMessage from parent and transitions to ReadingParameters.
    /// </summary>
    private void Idle()
    {
        // Only the start message is accepted while idle. Any other message is left unhandled by
        // this state.
        Receive<BusMonitorParametersMessage<TNode>>(monitorParametersMessage =>
        {
            // Start initialization and transition to ReadingParameters
            StartMonitoring(monitorParametersMessage);
        });
    }

    /// <summary>
    /// ReadingParameters state - the list actor is listing the requested parameters from the bus nodes.
    /// Collects the listing progress and, once listing is completed, reports errored parameters and transitions to Busy when there are parameters to monitor.
    /// </summary>
    private void ReadingParameters(BusMonitorParametersMessage<TNode> monitorParametersMessage)
    {
        var results = new List<IListParametersResult>();
        var wrappedParameters = new List<ElvaRo.ApciPlusWrapper.Domain.IParameter>();
        var replyTo = monitorParametersMessage.ReplyTo;
        Receive<BusListParametersProgressMessage>(message =>
        {
            // Progress messages without a parameter are dropped, so they count neither as errors
            // nor as parameters to monitor.
            if (message?.Value?.Parameter != null)
            {
                results.Add(message.Value);
                // Wrapped parameters are deduplicated by Id across all progress messages, so the
                // same parameter listed for several nodes is sent once per node message, not
                // repeated.
                message.WrappedValue?.Parameters?
                    .Where(p => !wrappedParameters.Exists(w => w.Id.Equals(p.Id)))
                    .ForEach(p => wrappedParameters.Add(p));
            }
        });
        Receive<BusListParametersCompletedMessage>(message =>
        {
            // Receive signal of listing parameters completion and stop the list actor.
            Sender.Tell(PoisonPill.Instance);
            workingActors.Remove(Sender);
            // Select results that are errored or have errored parameter values
            results.Where(r => r.Error != null || (r.Parameter?.ParameterValues?.Any(pv => pv.ProdComException != null) ?? false))
                   .ToList()
                   .ForEach(r =>
                   {
                       // A result with no overall error got here only because some parameter value
                       // carries an exception. Every value of such a component is reported, and a
                       // value with no exception is sent with a null Error.
                       if (r.Error == null)
                       {
                           // Report each parameter value of the Component with its error
                           r.Parameter.ParameterValues.ForEach(pv =>
                           {
                               var progressValue = new MonitorParametersResult()
                               {
                                   Parameter = r.Parameter,
                                   Progress = progress.Value,
                                   Error = pv.ProdComException
                               };
                               replyTo.Tell(new BusMonitorParametersProgressMessage(progress, progressValue));
                           });
                       }
                       else
                       {
                           // Report the error of the parameter
                           var errorValue = new MonitorParametersResult()
                           {
                               Parameter = r.Parameter,
                               Progress = progress.Value,
                               Error = r.Error
                           };
                           replyTo.Tell(new BusMonitorParametersProgressMessage(progress, errorValue));
                       }
                   });
            // A component is kept when it has no listing error and at least one value without an
            // exception, so a component with mixed values is both reported above and monitored
            // here.
            var parametersOk = results
                   .Where(r => r.Error == null && r.Parameter != null && !r.Parameter.ParameterValues.IsNullOrEmpty() && r.Parameter.ParameterValues.Any(pv => pv.ProdComException == null))
                   .Select(r => r.Parameter)
                   .ToImmutableList();
            // Check if there are parameters values to monitor
            if (!parametersOk.IsNullOrEmpty())
            {
                // Start monitoring, state 1, children ready to monitor parameters
                Become(() => Busy(replyTo));
                // Create a monitoring message for each node
                monitorParametersMessage.NodeActors.ForEach(nodeActor =>
                {
                    // Every node actor is registered before its message is sent, so a cancel
                    // arriving in Busy reaches all nodes, including those given nothing to
                    // monitor.
                    workingActors.Add(nodeActor.Value);
                    // Capture the param values of the specific nodeActor
                    var parametersOkOfNode = parametersOk
                        .Where(p => p.ParameterValues.Any(pv => pv.NodeId.Equals(nodeActor.Key.Id)))
                        .ToList(); 
                    nodeActor.Value.Tell(new NodeMonitorParametersMessage<TNode>(
                        Self,
                        monitorParametersMessage.Connection,
                        monitorParametersMessage.ConnectionInformation,
                        monitorParametersMessage.ProductInformation,
                        monitorParametersMessage.PartnerId,
                        nodeActor.Key,
                        [.. wrappedParameters.Where(p => parametersOkOfNode.Select(x => x.Id).Contains(MapperService.Map<ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId>(p.Id)))],
                        monitorParametersMessage.MonitoringInterval,
                        monitorParametersMessage.CancellationToken));
                });
            }
            else
            {
                // With nothing valid to monitor, the operation completes right away and never
                // enters Busy, so no node actor is contacted.
                progress.MarkAsCompleted();
                var completedMessage = new BusMonitorParametersCompletedMessage(progress);
                replyTo.Tell(completedMessage);
                // The parent is told separately only when it is not the requester, so it never
                // gets the completion twice.
                if (!Context.Parent.Equals(replyTo))
                {
                    Context.Parent.Tell(completedMessage);
                }
            }
        });
        HandleErroredMessage(replyTo);
        HandleCancelMessage();
        HandleInvalidMessage(nameof(ReadingParameters));
    }

    /// <summary>
    /// Busy state - all child actors are ready, monitoring parameters from all DiagBus nodes.
    /// Handles NodeMonitorParametersProgressMessage for progress reporting and NodeMonitorParametersCompletedMessage until all parameters from all nodes are monitored completely.
    /// </summary>
    private void Busy(IActorRef replyTo)
    {
        // Handle NodeMonitorParametersProgressMessage - progress reporting
        Receive<NodeMonitorParametersProgressMessage>(message =>
        {
            // Update progress tracking
            progress.UpdateProgress(Sender, message.Progress);
            // Forward progress message
            var progressMessage = new BusMonitorParametersProgressMessage(progress, message.Value);
            replyTo.Tell(progressMessage);
        });

        // Handle NodeMonitorParametersCompletedMessage - monitoring completion
        Receive<NodeMonitorParametersCompletedMessage>(message =>
        {
            // Update progress tracking
            progress.UpdateProgress(Sender, message.Progress);
            // Check if all monitoring actions completed 
            if (progress.Status.IsFinished())
            {
                progress.MarkAsCompleted();
                var completedMessage = new BusMonitorParametersCompletedMessage(progress);
                replyTo.Tell(completedMessage);
                if (!Context.Parent.Equals(replyTo))
                {
                    Context.Parent.Tell(completedMessage);
                }
            }
            else
            {
                replyTo.Tell(new BusMonitorParametersProgressMessage(progress));
            }
        });
        HandleErroredMessage(replyTo);
        HandleCancelMessage();
        HandleInvalidMessage(nameof(Busy));
    }

    /// <summary>
    /// Handles any message that is not expected for the current state.
    /// </summary>
    /// <param name="state">The current operation state of the actor when the invalid message is received.</param>
    private void HandleInvalidMessage(string state)
    {
        // This is registered last because Akka tries handlers in order; any IMessage not matched
        // above is answered as invalid for the given state.
        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(
                message,
                state,
                $"Busy, no other action can be performed now. {message.GetType().Name}"));
        });
    }

    /// <summary>
    /// Handles a cancel message by forwarding cancellation notifications to all active operator actors.
    /// </summary>
    private void HandleCancelMessage()
    {
        // In ReadingParameters the list holds the list actor, so a cancel during listing reaches
        // it.
        Receive<CancelMessage>(message => { workingActors.ForEach(nodeActor => nodeActor.Tell(message)); });
    }

    /// <summary>
    /// Configures message handling to process and propagate error messages received during operation.
    /// </summary>
    /// <param name="replyTo">The actor reference to which error messages will be forwarded.</param>
    private void HandleErroredMessage(IActorRef? replyTo)
    {
        Receive<ErroredMessage>(message =>
        {
            // The actor that reported the error is stopped, whether it is the list actor or a node
            // actor. Other node actors keep running, and this actor stays in its current state.
            Sender.Tell(PoisonPill.Instance);
            // replyTo is nullable here; when it is null, the error goes only to the parent.
            replyTo?.Tell(message);
            if (!Context.Parent.Equals(replyTo))
            {
                Context.Parent.Tell(message);
            }
        });
    }

    // START MONITORING

    /// <summary>
    /// Creates a BusListParametersMessage, sends it to the list actor and transitions to ReadingParameters state.
    /// </summary>
    /// <param name="message">The incoming message containing DiagBus monitoring parameters and configuration.</param>
    private void StartMonitoring(
        BusMonitorParametersMessage<TNode> message)
    {
        // An empty progress message is sent first, so the requester gets feedback even before
        // listing starts.
        message.ReplyTo.Tell(new BusMonitorParametersProgressMessage(EmptyProgress.Instance));
        var parameterProperty = ParameterProperty.Value;
        // Inputs are grouped by node, but SelectMany gives one ListParameterInput for each
        // original input. Each of them carries the filters of every input for that node, so two
        // inputs for one node give two identical entries.
        var inputs = message.MonitorParameterInputs
            .GroupBy(input => input.NodeId)
            .SelectMany(
                groupedInputs => groupedInputs,
                (groupedInputs, groupedInput) =>
                new ListParameterInput()
                {
                    NodeId = groupedInput.NodeId,
                    ParameterFilters = [.. groupedInputs
                        .Where(input => input.NodeId.Equals(groupedInput.NodeId))
                        .SelectMany(input => input.ParameterIds, (input, parameterId) => 
                            new ParameterIdFilter()
                            {
                                ParameterId = parameterId
                            } as IListParameterFilter)
                        .ToImmutableList()]
                })
            .ToImmutableList();
        // The list actor is created per request and stopped with a PoisonPill once it signals that
        // listing is completed.
        var listActor = CreateBusParameterListerActor();
        workingActors.Add(listActor);
        var nodeActors = message.NodeActors
            .ToDictionary(kvp => kvp.Key as INode, kvp => kvp.Value)
            .ToImmutableDictionary();
        var listParametersMessage = new BusListParametersMessage(
            Self,
            message.Connection,
            message.PartnerId,
            message.ConnectionInformation,
            message.ProductInformation,
            inputs,
            nodeActors,
            parameterProperty);
        // The state switches before the list request is sent, so the list actor's first reply is
        // handled by ReadingParameters instead of falling through to Idle.
        Become(() => ReadingParameters(message));
        listActor.Tell(listParametersMessage);
    }

    /// <summary>
    /// Creates the actor responsible for listing the parameters of the bus nodes.
    /// </summary>
    /// <returns>An Akka.NET actor reference of a parameter list actor.</returns>
    /// <remarks>Implementers should ensure that the returned actor is responsible for managing parameters on the specific Bus node type</remarks>
    protected abstract IActorRef CreateBusParameterListerActor();
}
