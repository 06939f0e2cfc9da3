/*
 * Runs a diagnostic routine on an ISO 15765 CAN node in two stages through the APCI Plus service.
 * When idle, a NodeExecuteRoutineMessage starts a test-information request, and the actor switches
 * to a behaviour that waits for the result. When that request completes with a matching test, the
 * message is enriched with the test and sent back to the actor itself. The inherited
 * ExecuteRoutine then handles it using CreateExecuteRoutineObservable. A failure or a missing
 * routine reports an error and returns the actor to Idle.
 */
using Akka.Actor;
using PcmdType = ElvaRo.Core.ValueObjects.RoutineAggregate.PcmdType;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using global::ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2Plus;
using global::ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;
using global::ElvaRo.ApciPlusWrapper.Domain;
using global::ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using global::ElvaRo.ApciPlusWrapper.Interfaces;
using global::ElvaRo.Core.ActorModel.Interfaces;
using global::ElvaRo.Core.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Node.ExecuteRoutine;

internal class Iso15765NodeRoutineExecutorActor : NodeRoutineExecutorActorBase<IIso15765CanNode>
{
    public Iso15765NodeRoutineExecutorActor(
        IDataSourceFactory dataSourceFactory,
        IApciPlusService apciPlusService,
        IMapperService mapperService,
        ILogService logService
        )
        : base(dataSourceFactory, apciPlusService, mapperService, logService)
    {
    }

    /// <summary>
    /// Initial behaviour: accepts only routine requests, which begin the test-information lookup.
    /// </summary>
    protected override void Idle()
    {
        ReceiveAsync<NodeExecuteRoutineMessage<IIso15765CanNode>>(RequestTestInformation);
    }

    /// <summary>
    /// Behaviour during and after the lookup: the re-sent message is handled by the base class's
    /// ExecuteRoutine, and ReturnToIdleMessage restores Idle.
    /// </summary>
    private void RequestingTestInformation()
    {
        ReceiveAsync<NodeExecuteRoutineMessage<IIso15765CanNode>>(ExecuteRoutine);
        Receive<ReturnToIdleMessage>(_ => Become(Idle));
    }

    /// <summary>
    /// Private signal that lets Rx callbacks, which run outside the actor, ask the actor to switch
    /// behaviour from within its own mailbox.
    /// </summary>
    private sealed class ReturnToIdleMessage
    {
        public static readonly ReturnToIdleMessage Instance = new();
    }

    /// <summary>
    /// Switches behaviour before awaiting, so the re-sent message reaches ExecuteRoutine rather
    /// than starting another lookup.
    /// </summary>
    private async Task RequestTestInformation(NodeExecuteRoutineMessage<IIso15765CanNode> message)
    {
        Become(RequestingTestInformation);
        // Self and Parent are captured here because Context is only valid while the actor
        // processes a message, not inside later Rx callbacks.
        var self = Context.Self;
        var parent = Context.Parent;
        // Declared before Subscribe so the callbacks can dispose the subscription once it ends or
        // fails.
        IDisposable? disposableRequest = null;
        try
        {
            var observable = await CreateRequestTestInformationObservable(
                    message.Node,
                    message.Connection,
                    message.ConnectionInformation,
                    message.ProductInformation,
                    message.PartnerId,
                    message.Value,
                    message.RoutineCode,
                    message.Pcmd,
                    message.CancellationToken
            );

            // Holds the matching test across notifications; a later notification with a match
            // overwrites an earlier one.
            IOnVehicleTest? result = null;

            disposableRequest = observable.Subscribe(
                onNext =>
                {
                    try
                    {
                        LogService.Info(
                            $"{onNext.Progress}"
                        );
                        if (onNext.OnVehicleTestRequestResults != null)
                        {
                            // Matches test codes case-insensitively, so a routine code "ab1"
                            // matches a test code "AB1"; a null test, id or code counts as no
                            // match.
                            if (onNext.OnVehicleTestRequestResults.Any(r => r.Test?.Id?.Code?.Equals(message.RoutineCode, StringComparison.OrdinalIgnoreCase) ?? false))
                            {
                                result = onNext.OnVehicleTestRequestResults.First(r => r.Test?.Id?.Code?.Equals(message.RoutineCode, StringComparison.OrdinalIgnoreCase) ?? false);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogService.Error($"Errored: {e.CreateReport()}");
                        HandleError(ErroredProgress.Instance, e, MapperService, message.ReplyTo, self, parent);
                        disposableRequest?.Dispose();
                    }
                },
                onError =>
                {
                    LogService.Error($"Errored: {onError.CreateReport()}");
                    HandleError(ErroredProgress.Instance, onError, MapperService, message.ReplyTo, self, parent);
                    // Unlike the setup failure below, this runs on an Rx thread, so the return to
                    // Idle is requested by message instead of calling Become.
                    self.Tell(ReturnToIdleMessage.Instance, self);
                    disposableRequest?.Dispose();
                },
                () =>
                {
                    // Completion decides the outcome: a found test continues to execution, and
                    // none found is reported as a missing routine.
                    if (result != null)
                    {
                        LogService.Info(
                        "finish requesting test information."
                        );
                        message.OnVehicleTest = result;
                        // Re-enters the mailbox carrying OnVehicleTest, where the
                        // RequestingTestInformation behaviour routes it to ExecuteRoutine.
                        self.Tell(message);
                    }
                    else
                    {
                        LogService.Warn("OnVehicleTestRequestResults count is zero.");
                        // The exception records the requested routine code and the node's main
                        // software part number, which is the same part number used in the request
                        // filter.
                        var erroredMessage = new ErroredMessage(new Exceptions.RoutineNotFoundException(message?.RoutineCode, message?.Node?.MainSoftware?.PartNumber), EmptyProgress.Instance);
                        message.ReplyTo.Tell(erroredMessage, self);
                        // Both the original requester and the parent receive the same error, sent
                        // from this actor.
                        parent.Tell(erroredMessage, self);
                        self.Tell(ReturnToIdleMessage.Instance, self);
                    }

                    disposableRequest?.Dispose();
                }
            );
        }
        catch (Exception e)
        {
            LogService.Error($"Errored: {e.CreateReport()}");
            HandleError(ErroredProgress.Instance, e, MapperService, message.ReplyTo, self, parent);
            disposableRequest?.Dispose();
            // This catch runs inside the actor's own handler, so Become can be called directly.
            Become(Idle);
        }
    }

    /// <summary>
    /// Builds the run request for the test found in the lookup and returns the APCI Plus response
    /// stream that the base class consumes.
    /// </summary>
    protected override async Task<IObservable<ITea2PlusOnVehicleTestRunResponse>> CreateExecuteRoutineObservable(IIso15765CanNode node, IConnection connection, ElvaRo.Core.ValueObjects.ArchitectureAggregate.IConnectionInformation connectionInformation, ElvaRo.Core.ValueObjects.ProductAggregate.IProductInformation productInformation, string partnerId, ElvaRo.Core.ValueObjects.ValueAggregate.IValue? value, IOnVehicleTest onVehicleTest, string routineCode, CancellationToken cancellationToken)
    {
        // Input values are optional; when present they are mapped and attached to the test before
        // the request is built.
        if (value != null)
        {
            var valueRecords = MapperService.Map<IValueRecord>(value);
            onVehicleTest.Test.SetInputValue(valueRecords);
        }

        // Filters by the found test's own code and the node's main software part number, which
        // falls back to an empty string when the node or its software is null; the partner id
        // becomes the fingerprint.
        var request = new Tea2PlusOnVehicleTestRunRequest
        {
            Test = onVehicleTest,
            Connection = connection,
            DataSource = DataSourceFactory.CreateDataSource(connectionInformation, productInformation),
            Filter = new TestCodeFilter
            {
                OvtCodes = new List<string> { onVehicleTest.Test.Id.Code },
                MswPartnumber = node?.MainSoftware?.PartNumber ?? string.Empty
            },
            FingerPrint = MapperService.Map<ITea2PlusFingerprint>(partnerId),
            Node = MapperService.Map<ITea2PlusNode>(node)
        };

        return await ApciPlusService.HandleAsync(request, cancellationToken);
    }

    /// <summary>
    /// Builds the lookup request for the routine code with all test properties and returns the
    /// response stream whose notifications carry OnVehicleTestRequestResults.
    /// </summary>
    protected async Task<IObservable<ITea2PlusOnVehicleTestResponse>> CreateRequestTestInformationObservable(IIso15765CanNode node, IConnection connection, ElvaRo.Core.ValueObjects.ArchitectureAggregate.IConnectionInformation connectionInformation, ElvaRo.Core.ValueObjects.ProductAggregate.IProductInformation productInformation, string partnerId, ElvaRo.Core.ValueObjects.ValueAggregate.IValue? value, string routineCode, PcmdType pcmd, CancellationToken cancellationToken)
    {
        var request = new Tea2PlusOnVehicleTestRequest
        {
            Node = MapperService.Map<ITea2PlusNode>(node),
            Connection = connection,
            Properties = TestProperty.All,
            Filter = new TestCodeFilter
            {
                OvtCodes = new List<string> { routineCode },
                MswPartnumber = node?.MainSoftware?.PartNumber ?? string.Empty
            },
            DataSource = DataSourceFactory.CreateDataSource(connectionInformation, productInformation)
        };

        return await ApciPlusService.HandleAsync(request, cancellationToken);
    }

    /// <summary>
    /// Always answers false to the base class's disconnect query.
    /// </summary>
    protected override bool ShouldDisconnect() => false;
}
