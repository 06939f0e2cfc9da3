using Akka.Actor;
using Akka.Util.Internal;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters.Child;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.Core.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using Akka.DependencyInjection;
using System.Threading.Tasks;
using System.Threading;

namespace ElvaRo.Core.ActorModel.Actors.Bus.WriteParameters;

/// <summary>
/// Base class for bus parameter writer actors using CAN connection. 
/// Handles writing parameters through CAN connection
/// </summary>
/// <typeparam name="TNodeId">The node ID type</typeparam>
/// <typeparam name="TResponse">The response type from CAN write</typeparam>
internal abstract class BusCanParameterWriterActorBase<TNodeId, TResponse> : BusParameterWriterActorBase
    where TNodeId : INodeId
    where TResponse : IParameterUpdateResponse
{
    private readonly ISerializer serializer;

    protected BusCanParameterWriterActorBase(
        IApciPlusService apciPlusService,
        IMapperService mapperService,
        ILogService logService,
        ISerializer serializer)
    {
       // A null dependency throws ArgumentNullException at construction, so the members below
       // never hold null after this point.
       ArgumentNullException.ThrowIfNull(apciPlusService);
       ArgumentNullException.ThrowIfNull(mapperService);
       ArgumentNullException.ThrowIfNull(logService);
       ArgumentNullException.ThrowIfNull(serializer);

        ApciPlusService = apciPlusService;
        MapperService = mapperService;
        LogService = logService;
        this.serializer = serializer;
    }

    protected IApciPlusService ApciPlusService { get; private set; }
    protected IMapperService MapperService { get; private set; }
    protected ILogService LogService { get; private set; }

    /// <summary>
    /// Abstract method to create the observable for parameter update responses
    /// Derived classes must implement this to actually communicate with the device
    /// </summary>
    protected abstract Task<IObservable<TResponse>> CreateParameterUpdateRequestObservable(
        BusWriteParametersMessage message,
        CancellationTokenSource cancellationTokenSource);

    protected override BusChildWriteParametersMessageBase CreateChildMessage(IReadOnlyList<IWriteParameterInput> inputs)
    {
        // This cast assumes the current message is always a BusWriteParametersMessage. Any other
        // type throws InvalidCastException.
        var currentMessage = (BusWriteParametersMessage)CurrentMessage;
        
        return new BusChildWriteParametersMessage(
            connection: currentMessage.Connection,
            connectionInformation: currentMessage.ConnectionInformation,
            productInformation: currentMessage.ProductInformation,
            partnerId: currentMessage.PartnerId,
            writeParameterInputs: inputs,
            nodeActors: currentMessage.NodeActors);
    }

    /// <summary>
    /// Implements CAN-specific parameter write logic
    /// Sends parameter update requests over CAN and processes responses
    /// </summary>
    protected async Task RequestToWriteParameters(BusWriteParametersMessage message)
    {
        // Self, the sender and Context.Parent are captured here because the observable callbacks
        // may run off the actor's context after the await, where Self and Context cannot be read.
        var self = Self;
        var replyTo = message.ReplyTo; // Store the sender
        var parent = Context.Parent;
        
        // This is declared outside the try so that the catch block and the callbacks can share the
        // same subscription handle. It stays null until Subscribe returns.
        IDisposable? parameterRequestDisposable = null;

        // Wrap in try-catch because subscription can happen before Become() can process
        // and while still in the Ready state
        try
        {
            // The token source is passed to both the observable factory and the Busy state, so a
            // cancel message received while busy reaches the running request.
            var cancellationTokenSource = new CancellationTokenSource();

            // Create the parameter update request observable (async for lazy connection)
            var observable = await CreateParameterUpdateRequestObservable(message, cancellationTokenSource);

            // Transition to busy state
            Become(() => Busy(cancellationTokenSource));

            // Initialize result parameters collection
            var resultParameters = new List<IParameterId>();

            // Send initial progress message to indicate write started
            replyTo.Tell(new BusWriteParametersProgressMessage(Progress), self);

            // Get all write inputs, filtered to exclude those with nodes not in cache
            var writeInputsToExecute = message.WriteParameterInputs?
                .Where(lpi => lpi.NodeId != null && 
                             message.NodeActors != null &&
                             !message.NodeActors.Any(n => n.Key.Id.Equals(lpi.NodeId)))
                .ToList();

            // Send errors for parameters with missing nodes
            foreach (var inputWithNodesNotInCache in writeInputsToExecute.ToEmptyIfNull())
            {
                // Null entries in the input list are skipped rather than failing the whole write.
                if (inputWithNodesNotInCache is null)
                {
                    continue;
                }

                // Each parameter filter of an input produces one NodeNotFoundInCacheException
                // result. An input with three filters therefore yields three error messages.
                inputWithNodesNotInCache.ParameterFilters.ForEach(filter =>
                {
                    var error = new NodeNotFoundInCacheException(inputWithNodesNotInCache.NodeId!);
                    var response = new WriteParametersResult
                    {
                        Progress = Progress.Value,
                        Error = error,
                        ParameterId = filter.Key
                    };
                    ReplyTo.Tell(new BusWriteParametersProgressMessage(Progress, response), self);
                });
            }

            // Subscribe to parameter write responses
            parameterRequestDisposable = observable.Subscribe(
                (response) =>
                {
                    Progress.UpdateProgress(response.Progress);

                    // Map the CAN response to our domain results
                    var writeResults = MapperService.Map<IReadOnlyList<IWriteParametersResult>>(response);

                    foreach (var writeResult in writeResults)
                    {
                        // Check if this parameter ID has already been processed.
                        if (writeResult.ParameterId is not null && resultParameters.Contains(writeResult.ParameterId))
                        {
                            LogService.Debug($"Received duplicate response for ParameterId: {writeResult.ParameterId}. Ignoring.");
                            continue;
                        }

                        // A repeated reply for the same ParameterId is dropped by the check above.
                        if (writeResult.ParameterId is not null)
                        {
                            resultParameters.Add(writeResult.ParameterId);
                        }

                        // Send progress to parent
                        var progressMessage = new BusWriteParametersProgressMessage(Progress, writeResult);
                        replyTo.Tell(progressMessage, self);
                    }
                },
                (onError) =>
                {
                    LogService.Error($"Errored: {onError.CreateReport()}");
                    HandleError(Progress, onError, MapperService, replyTo, self, parent);
                    // Disposing here ends the subscription after an error. The handle is read
                    // through the captured variable, which is assigned only once Subscribe
                    // returns.
                    parameterRequestDisposable?.Dispose();
                },
                () =>
                {
                    LogService.Info("Completed.");
                    // Progress is marked completed before the completion message is built, so
                    // receivers see the final state.
                    Progress.MarkAsCompleted();
                    var completedMessage = new BusWriteParametersCompletedMessage(Progress);
                    replyTo.Tell(completedMessage, self);
                    // Only send to parent if it's different from replyTo to avoid duplicate messages
                    if (!replyTo.Equals(parent))
                    {
                        parent.Tell(completedMessage, self);
                    }
                    parameterRequestDisposable?.Dispose();
                });
        }
        catch (Exception ex)
        {
            LogService.Error($"Errored: {ex.CreateReport()}");
            // A failure while creating the observable or before subscribing is reported to both
            // the requester and the parent through the same path as a stream error.
            HandleError(Progress, ex, MapperService, replyTo, self, parent);
            parameterRequestDisposable?.Dispose();
        }
    }

    /// <summary>
    /// Busy state - CAN write is in progress
    /// Refuses new requests: Only handles cancel messages
    /// </summary>
    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        // While busy, only cancel requests are handled. Every other message goes to the
        // invalid-message handler.
        HandleCancelMessage(cancellationTokenSource);
        HandleInvalidMessage(nameof(Busy));
    }
}
