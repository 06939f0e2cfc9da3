/*
 * Clears diagnostic fault codes over ISO 15765 through the APCI+ service, either across the whole
 * vehicle or node by node, and optionally only for given fault identifiers. Each
 * Iso15765BusClearFaultsMessage received while idle becomes one clear request per node and
 * identifier pair, one per node, one per identifier or a single vehicle request. These requests
 * run one after another, and each blocks until its response stream ends. Response progress is
 * scaled into the shared progress field and forwarded to the requester, and errors collect in the
 * shared exception list. Finalize then sends a single completed or errored answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akka.Actor;
using Akka.Event;
using ElvaRo.ApciPlusWrapper;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.SharedKernel.ValueObjects;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.SharedKernel.Exceptions;
using Dtc = ElvaRo.ApciPlusWrapper.Domain.Dtc;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ClearFaults;

internal class Iso15765BusFaultClearerActor : ProdComActorBase
{
    /// <summary>
    /// Receives the progress, completion and error reports written from the subscription callbacks.
    /// </summary>
    private readonly ILogService logService;
    /// <summary>
    /// Builds the data source attached to node clear requests from the message's connection and
    /// product information.
    /// </summary>
    private readonly IDataSourceFactory dataSourceFactory;

    protected IApciPlusService ApciPlusService { get; private set; }
    protected IMapperService MapperService { get; private set; }

    /// <summary>
    /// The progress and the error list are fields, so they outlive a single message; a later
    /// message starts from the progress left by the one before, with an emptied error list.
    /// </summary>
    private readonly SingleProgress progress = new();
    private readonly List<ExceptionBase> exceptions = new();

    public Iso15765BusFaultClearerActor(
        IApciPlusService apciPlusService,
        IMapperService mapperService,
        ILogService logService,
        IDataSourceFactory dataSourceFactory)
    {
        // Each dependency is required; a null argument fails construction with
        // ArgumentNullException before any field is set.
        ArgumentNullException.ThrowIfNull(apciPlusService, nameof(apciPlusService));
        ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));
        ArgumentNullException.ThrowIfNull(logService, nameof(logService));
        ArgumentNullException.ThrowIfNull(dataSourceFactory, nameof(dataSourceFactory));
        ApciPlusService = apciPlusService;
        MapperService = mapperService;
        this.logService = logService;
        this.dataSourceFactory = dataSourceFactory;
    }

    protected override void PreStart()
    {
        // Starts in Idle, so the first message handled is a clear request.
        Become(Idle);
    }

    private void Idle()
    {
        ReceiveAsync<Iso15765BusClearFaultsMessage>(async message =>
        {
            // Errors left by the previous message are dropped, so only this message's failures
            // decide the answer.
            exceptions.Clear();
            // No nodes, whether null or empty, means a whole-vehicle clear; otherwise each listed
            // node is cleared in turn.
            if (message.Nodes.IsNullOrEmpty())
            {
                await VehicleClearFaults(message);
            }
            else
            {
                await ClearNodeFaults(message);
            }
            // Only the first recorded error is passed on. Errors raised while handling a single
            // response in onNext are sent as progress and never reach this list.
            Finalize(message, exceptions.Count > 0 ? exceptions.First() : null);
        });
    }

    private void Finalize(Iso15765BusClearFaultsMessage message, ExceptionBase exception = null)
    {
        IMessage answerMessage;
        // With no error the shared progress is marked completed; otherwise it is marked errored
        // and the exception travels with it.
        if (exception == null)
        {
            progress.MarkAsCompleted();
            answerMessage = new BusClearFaultsCompletedMessage(progress);
        }
        else
        {
            progress.MarkAsErrored();
            answerMessage = new ErroredMessage(exception, progress);
        }

        message.ReplyTo.Tell(answerMessage, Context.Self);
        // The parent also receives the answer, but only when it is not already the ReplyTo actor,
        // so it never gets the same message twice.
        if (!Context.Parent.Equals(message.ReplyTo))
        {
            Context.Parent.Tell(answerMessage, Context.Self);
        }
    }

    /// <summary>
    /// Clears the faults in the vehicle.
    /// </summary>
    /// <param name="message">The incoming message.</param>
    private async Task VehicleClearFaults(Iso15765BusClearFaultsMessage message)
    {
        // When ISO 15765 identifiers are present, one vehicle-wide request runs per identifier;
        // identifiers of other types are skipped by OfType.
        if (HasIso15765FaultIdentifiers(message.FaultIdentifiers))
        {
            // There are specific fault identifiers to clear
            var faultIdentifiers = message.FaultIdentifiers.OfType<Iso15765FaultIdentifier>().ToList();
            // Counts down, for example 3, 2, 1, so each request divides its progress by the number
            // of requests still left, itself included.
            int remainingRequestCount = faultIdentifiers.Count;
            foreach (var faultIdentifier in faultIdentifiers)
            {
                await ClearFaults(
                    message.ReplyTo,
                    message.Connection,
                    message.ConnectionInformation,
                    message.ProductInformation,
                    faultIdentifier,
                    remainingRequestCount);
                remainingRequestCount--;
            }
        }
        else
        {
            // There are no specific fault identifiers to clear - clear all faults in the vehicle
            await ClearFaults(
                message.ReplyTo,
                message.Connection,
                message.ConnectionInformation,
                message.ProductInformation,
                remainingRequestCount: 1);
        }
    }

    private async Task ClearNodeFaults(Iso15765BusClearFaultsMessage message)
    {
        // Nodes are put in the order OrderByLeafFirst returns and are cleared one at a time in
        // that order.
        var nodes = message.Nodes.ToEmptyIfNull().OrderByLeafFirst().ToList();

        if (HasIso15765FaultIdentifiers(message.FaultIdentifiers))
        {
            // There are specific fault identifiers to clear in specific nodes
            var faultIdentifiers = message.FaultIdentifiers.OfType<Iso15765FaultIdentifier>().ToList();
            // Makes one request per node and identifier pair, so 2 nodes with 3 identifiers start
            // the count at 6 and the last request sees 1.
            int remainingRequestCount = nodes.Count * faultIdentifiers.Count;
            foreach (var node in nodes)
            {
                foreach (var faultIdentifier in faultIdentifiers)
                {
                    await ClearFaults(
                        message.ReplyTo,
                        message.Connection,
                        message.ConnectionInformation,
                        message.ProductInformation,
                        faultIdentifier,
                        remainingRequestCount,
                        node);
                    remainingRequestCount--;
                }
            }
        }
        else
        {
            // There are no specific fault identifiers to clear - clear all faults in all nodes
            int remainingRequestCount = nodes.Count;
            // Without identifiers each node gets one unfiltered request, and the countdown starts
            // at the node count.
            foreach (var node in nodes)
            {
                await ClearFaults(
                    message.ReplyTo,
                    message.Connection,
                    message.ConnectionInformation,
                    message.ProductInformation,
                    remainingRequestCount: remainingRequestCount,
                    node: node);
                remainingRequestCount--;
            }
        }

    }

    /// <summary>
    /// Handles a CancelMessage by cancelling the given source, which may be null; any other
    /// IMessage is answered to its sender with an InvalidStateMessage.
    /// </summary>
    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        Receive<CancelMessage>(message =>
        {
            cancellationTokenSource?.Cancel();
        });

        Receive<IMessage>(message => Sender.Tell(new InvalidStateMessage(message, "Busy", $"Busy, no other action can be performed now. {message.GetType().Name}")));
    }

    /// <summary>
    /// Clear the faults in the vehicle or in a node.
    /// </summary>
    /// <param name="replyTo">The actor that receives the progress messages.</param>
    /// <param name="remainingRequestCount">The Iso15765 requests to clear the faults and report using this number as the maximum expected.</param>
    /// <param name="faultIdentifier">The fault identifier. If not informed, the request will be executed with no filter.</param>
    /// <param name="node">The node that contains the faults to clear. If not informed, is a vehicle fault clearing.</param>
    private async Task ClearFaults(IActorRef replyTo, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, Iso15765FaultIdentifier faultIdentifier = null, int remainingRequestCount = 1, IIso15765CanNode node = null)
    {
        // Context.Self is captured here because Context is only valid on the actor's own thread,
        // while the subscription callbacks may run elsewhere.
        var self = Context.Self;
        IDisposable requestDisposable = null;
        // Set by onError, by completion, or by the catch block when building or subscribing
        // throws.
        var autoResetEvent = new AutoResetEvent(false);
        try
        {
            var cancellationTokenSource = new CancellationTokenSource();
            var requestObservable = await CreateFaultClearRequestObservable(
                connection,
                connectionInformation,
                productInformation,
                faultIdentifier,
                node,
                cancellationTokenSource);

            // Progress is read once before subscribing, so every response of this request is
            // scaled from the same starting value.
            var currentProgress = progress.Value;
            requestDisposable = requestObservable.Subscribe(
                onNext =>
                {
                    try
                    {
                        ClearFaultResult clearFaultsResult = MapperService.Map<ClearFaultResult>(onNext);

                        // An error carried inside a response is collected for Finalize but does
                        // not end the stream.
                        if (clearFaultsResult.Error != null)
                        {
                            exceptions.Add(clearFaultsResult.Error);
                        }

                        // Adds the response's own progress to the starting progress, divides by
                        // the requests left and rounds down. For example, a start of 0, a response
                        // progress of 50 and 2 requests left give floor(50 / 2) = 25.
                        var calculatedProgress = (uint)Math.Floor(((decimal)currentProgress + (decimal)onNext.Progress) / (decimal)remainingRequestCount);
                        logService.Info($"Progress: {onNext.Progress}");
                        progress.UpdateProgress(calculatedProgress);
                        IClearFaultResult clearFaultResult = new ClearFaultResult
                        {
                            Progress = calculatedProgress
                        };

                        // Each progress message carries the shared progress and a fresh result
                        // that holds only the scaled value.
                        replyTo.Tell(new BusClearFaultsProgressMessage(progress, clearFaultResult), self);
                    }
                    catch (Exception ex)
                    {
                        // A failure while handling one response is sent to the requester as a
                        // mapped result inside a progress message; it is not added to the
                        // exception list.
                        logService.Info("Errored: " + ex.CreateReport());

                        IClearFaultResult clearFaultsResult = MapperService.Map<ClearFaultResult>(ex);

                        replyTo.Tell(new BusClearFaultsProgressMessage(progress, clearFaultsResult), self);

                    }
                },
                onError =>
                {
                    logService.Info("Errored: " + onError.CreateReport());
                    // Recorded only; Finalize reports it once every request has finished.
                    exceptions.Add(MapperService.Map<ExceptionBase>(onError));
                    // Disposing ends the subscription, and setting the event releases the WaitOne
                    // below.
                    requestDisposable?.Dispose();
                    autoResetEvent.Set();
                },
                () =>
                {
                    logService.Info("Completed.");
                    requestDisposable?.Dispose();
                    autoResetEvent.Set();
                });
        }
        catch (Exception ex)
        {
            // Failures while building the request or subscribing are recorded like stream errors
            // and release the wait, so the message still reaches Finalize.
            exceptions.Add(MapperService.Map<ExceptionBase>(ex));
            requestDisposable?.Dispose();
            autoResetEvent.Set();
        }
        // Blocks the actor's thread until the event is set, which is why the callers' loops run
        // the requests strictly one after another.
        autoResetEvent.WaitOne();
    }


    private async Task<IObservable<IFaultClearingResponse>> CreateFaultClearRequestObservable(IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, Iso15765FaultIdentifier faultIdentifier, IIso15765CanNode node, CancellationTokenSource cancellationTokenSource)
    {
        // The data source is created from the connection and product information before choosing
        // between a node request and a vehicle request.
        var dataSource = dataSourceFactory.CreateDataSource(connectionInformation, productInformation);

        if (node is not null)
        {
            // The node is mapped to the APCI+ node type, and the request also asks for detection
            // of the ECU waking after a reset.
            var tea2PlusNode = MapperService.Map<ITea2PlusNode>(node);

            var request = new Tea2PlusFaultClearingRequest
            {
                Connection = connection,
                Node = tea2PlusNode,
                DataSource = dataSource,
                EcuAwakeDetectAfterReset = true
            };
            // Without a fault identifier no filter is set, so the request covers all faults of the
            // node.
            if (faultIdentifier != null)
            {
                request.Filter = GetDtcFilter(faultIdentifier);
            }
            return await ApciPlusService.HandleAsync<ITea2PlusFaultClearingResponse>(request, cancellationTokenSource.Token);
        }
        else
        {
            // The vehicle request starts with a null filter, which stays null when no identifier
            // is given.
            var request = new Tea2PlusVehicleFaultClearingRequest
            {
                Connection = connection,
                Filter = null!
            };
            if (faultIdentifier != null)
            {
                request.Filter = GetDtcFilter(faultIdentifier);
            }

            return await ApciPlusService.HandleAsync<ITea2PlusVehicleFaultClearingResponse>(request, cancellationTokenSource.Token);
        }
    }

    /// <summary>
    /// Copies each part of the ISO 15765 identifier, field by field, into a DTC wrapped in a
    /// filter.
    /// </summary>
    private DtcFilter GetDtcFilter(Iso15765FaultIdentifier faultIdentifier)
    {
        return new DtcFilter
        {
            Dtc = new Dtc
            {
                HighByte = faultIdentifier.HighByte,
                ConsecutiveNumber = faultIdentifier.ConsecutiveNumber,
                FailureCategory = faultIdentifier.FailureCategory,
                FailureComponentIdentifier = faultIdentifier.FailureComponentIdentifier,
                FailureComponentIdentifierDisplayValue = faultIdentifier.FailureComponentIdentifierDisplayValue,
                FailureSubType = faultIdentifier.FailureSubType,
                FailureTypeByte = faultIdentifier.FailureTypeByte,
                MiddleByte = faultIdentifier.MiddleByte,
                SystemCategory = faultIdentifier.SystemCategory
            }
        };
    }

    private bool HasIso15765FaultIdentifiers(IEnumerable<IFaultIdentifier> faultIdentifiers)
    {
        // True only when the sequence is non-null, non-empty and holds at least one
        // Iso15765FaultIdentifier; a list made only of other identifier types counts as having
        // none.
        return !faultIdentifiers.IsNullOrEmpty() && !faultIdentifiers.OfType<Iso15765FaultIdentifier>().IsNullOrEmpty();
    }
}
