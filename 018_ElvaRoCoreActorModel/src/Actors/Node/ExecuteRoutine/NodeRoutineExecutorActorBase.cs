/*
 * Runs one node routine at a time as an Akka actor with two states, Idle and Busy. Idle hands a
 * NodeExecuteRoutineMessage to ExecuteRoutine. ExecuteRoutine switches to Busy, gets a response
 * stream from the subclass and subscribes to it. It turns each notification into progress messages
 * for the message's ReplyTo. On completion it also notifies the parent. Each way a routine can end
 * may dispose the connection, depending on ShouldDisconnect, and then returns the actor to Idle,
 * either directly or through a RoutineFinishedMessage tagged with that routine's cancellation
 * source.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Node;
using ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;

namespace ElvaRo.Core.ActorModel.Actors.Node.ExecuteRoutine;

internal abstract class NodeRoutineExecutorActorBase<TNode> : ProdComActorBase
    where TNode : INode
{
    /// <summary>
    /// Awaited inside ExecuteRoutine after the actor is already Busy, with the linked token rather
    /// than the message's own token. An exception thrown here reaches the outer catch, which
    /// reports it and returns the actor to Idle.
    /// </summary>
    protected abstract Task<IObservable<ITea2PlusOnVehicleTestRunResponse>> CreateExecuteRoutineObservable(
        TNode node,
        IConnection connection,
        IConnectionInformation connectionInformation,
        IProductInformation productInformation,
        string partnerId,
        IValue value,
        IOnVehicleTest onVehicleTest,
        string routineCode,
        CancellationToken cancellationToken);

    /// <summary>
    /// Queried once at every routine end: an error notification, a stream error, completion, or a
    /// failure before or during subscription. True disposes the connection carried by that
    /// routine's message.
    /// </summary>
    protected abstract bool ShouldDisconnect();

    protected NodeRoutineExecutorActorBase(
        [DisallowNull] IDataSourceFactory dataSourceFactory,
        [DisallowNull] IApciPlusService apciPlusService,
        [DisallowNull] IMapperService mapperService,
        [DisallowNull] ILogService logService)
    {
        // All four checks run before any property is set, so a null argument leaves no partly
        // built actor.
        ArgumentNullException.ThrowIfNull(dataSourceFactory);
        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);

        DataSourceFactory = dataSourceFactory;
        ApciPlusService = apciPlusService;
        MapperService = mapperService;
        LogService = logService;
    }

    /// <summary>
    /// The actor starts in Idle, so the first routine request is accepted without an earlier
    /// message.
    /// </summary>
    protected override void PreStart() => Become(() => Idle());

    protected IDataSourceFactory DataSourceFactory { get; private set; }

    protected IApciPlusService ApciPlusService { get; private set; }

    protected IMapperService MapperService { get; private set; }

    protected ILogService LogService { get; private set; }

    /// <summary>
    /// Virtual so subclasses can extend Idle. Akka's ReceiveAsync holds back further messages until
    /// the returned task completes, which here means until Subscribe has returned.
    /// </summary>
    protected virtual void Idle() => ReceiveAsync<NodeExecuteRoutineMessage<TNode>>(ExecuteRoutine);

    private void Busy(
        CancellationTokenSource cancellationTokenSource)
    {
        // Only the routine that entered this Busy state returns to Idle; a cancelled routine's late
        // end leaves the routine started after it running.
        Receive<RoutineFinishedMessage>(message =>
        {
            if (message.Source == cancellationTokenSource)
            {
                Become(() => Idle());
            }
        });

        Receive<CancelMessage>(message =>
        {
            // Returns to Idle at once without waiting for the stream to end. That routine's later
            // RoutineFinishedMessage then reaches Idle, which has no handler for it, or a newer
            // Busy state whose source differs.
            cancellationTokenSource?.Cancel();
            Become(() => Idle());
        });

        // Registered after the specific handlers because Akka uses the first handler that matches.
        Receive<IMessage>(message =>
            Sender.Tell(new InvalidStateMessage(
                message,
                nameof(Busy),
                $"Running routine, no other action can be performed now. " +
                $"{message.GetType().Name}")));
    }

    protected async Task ExecuteRoutine(NodeExecuteRoutineMessage<TNode> message)
    {
        // The connection is captured here so the completion and error callbacks dispose this
        // routine's own connection when ShouldDisconnect returns true, not that of a later routine.
        var connection = message.Connection;

        // Context, Self and the reply target are copied into locals because the stream callbacks
        // may run outside the actor's message processing, where Context is not usable.
        var parent = Context.Parent;
        var self = Context.Self;
        var replyTo = message.ReplyTo;
        // One progress object is shared by every notification of this routine and by its
        // completion message.
        var progress = new SingleProgress();
        IDisposable disposableRequest = default;

        try
        {
            // The linked source is cancelled by either the caller's token or a CancelMessage
            // received while Busy.
            var linkedSource = CancellationTokenSource.CreateLinkedTokenSource(message.CancellationToken);
            var cancellationToken = linkedSource.Token;

            cancellationToken.Register(() =>
            {
                // Uses RoutineCode when present and falls back to the Pcmd text, so the log names
                // the routine either way.
                var routineIdentifier = message.RoutineCode ?? message.Pcmd.ToString();
                LogService.Info($"ExecuteRoutine cancellation requested. RoutineIdentifier: '{routineIdentifier}', Node: '{message.Node?.Id}'");
            });

            // Busy is entered before the stream is created. Once this handler returns, further
            // messages go to Busy until the routine ends.
            Become(() => Busy(linkedSource));

            var observable = await CreateExecuteRoutineObservable(
                message.Node,
                message.Connection,
                message.ConnectionInformation,
                message.ProductInformation,
                message.PartnerId,
                message.Value,
                message.OnVehicleTest,
                message.RoutineCode,
                cancellationToken);

            // These callbacks touch only captured locals and services, and reach the actor only
            // through Tell.
            disposableRequest = observable.Subscribe(
                onNext =>
                {
                    try
                    {
                        LogService.Info($"{onNext.Progress}");
                        progress.UpdateProgress(onNext.Progress);

                        // An error carried inside a notification ends the routine just like a
                        // stream error.
                        if (onNext.Error is not null)
                        {
                            LogService.Error($"Errored: {onNext.Error.Message}");
                            HandleError(progress, onNext.Error, MapperService, replyTo, self, parent);
                            // The null check covers an error that arrives synchronously during
                            // Subscribe, before disposableRequest is assigned. Disposing stops any
                            // further notifications for this request, so the routine ends here as
                            // on the error path below.
                            disposableRequest?.Dispose();

                            if (ShouldDisconnect())
                            {
                                connection?.Dispose();
                            }

                            self.Tell(new RoutineFinishedMessage(linkedSource));
                            return;
                        }

                        // With no per-test results, one progress message is mapped from the whole
                        // response. Otherwise one message is sent per result, so three results
                        // give three messages sharing the same progress.
                        if (onNext.OnVehicleTestRunResult.IsNullOrEmpty())
                        {
                            var executeRoutineResult = MapperService.Map<ExecuteRoutineResult>(onNext);
                            var message = new NodeExecuteRoutineProgressMessage(progress, executeRoutineResult);
                            replyTo.Tell(message, self);
                        }
                        else
                        {
                            foreach (var onVehicleTestRunResult in onNext.OnVehicleTestRunResult)
                            {
                                var executeRoutineResult = MapperService.Map<ExecuteRoutineResult>(onNext);

                                // The base mapping is overridden per result: the result's output
                                // becomes Value, and its execution status, cast to a byte, becomes
                                // ResponseCode.
                                executeRoutineResult.Value = MapperService.Map<IValue>(onVehicleTestRunResult.Output);
                                executeRoutineResult.ResponseCode = (byte)onVehicleTestRunResult.TestExecutionStatus;

                                var message = new NodeExecuteRoutineProgressMessage(progress, executeRoutineResult);
                                replyTo.Tell(message, self);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failure while handling one notification is reported as a progress
                        // message. It does not end the routine, so later notifications are still
                        // processed.
                        LogService.Warn($"Errored: {exception.CreateReport()}");

                        var executeRoutineResult = MapperService.Map<ExecuteRoutineResult>(exception);
                        replyTo.Tell(
                            new NodeExecuteRoutineProgressMessage(progress, executeRoutineResult),
                            self);
                    }
                },
                onError =>
                {
                    LogService.Error($"Errored: {onError.CreateReport()}");
                    HandleError(progress, onError, MapperService, replyTo, self, parent);
                    disposableRequest?.Dispose();

                    if (ShouldDisconnect())
                    {
                        connection?.Dispose();
                    }

                    self.Tell(new RoutineFinishedMessage(linkedSource));
                },
                onCompleted: () =>
                {
                    LogService.Info("Completed.");
                    progress.MarkAsCompleted();
                    var message = new NodeExecuteRoutineCompletedMessage(progress);

                    replyTo.Tell(message, self);
                    // The parent gets the completion message as well, but only when it is not
                    // already the reply target, so it is never sent twice.
                    if (!replyTo.Equals(parent))
                    {
                        parent.Tell(message, self);
                    }

                    disposableRequest?.Dispose();

                    if (ShouldDisconnect())
                    {
                        connection?.Dispose();
                    }

                    self.Tell(new RoutineFinishedMessage(linkedSource));
                });
        }
        catch (Exception exception)
        {
            // Covers failures from creating the stream or subscribing. These run inside the async
            // handler, so the code calls Become directly instead of telling itself.
            LogService.Error($"Errored: {exception.CreateReport()}");
            HandleError(progress, exception, MapperService, replyTo, self, parent);
            disposableRequest?.Dispose();

            // The routine ends here as on the stream's error, so the actor leaves Busy.
            if (ShouldDisconnect())
            {
                connection?.Dispose();
            }

            Become(() => Idle());
        }
    }

    /// <summary>
    /// Carries the routine's own source. The Busy check compares it by reference, since
    /// CancellationTokenSource has no value equality.
    /// </summary>
    private sealed record RoutineFinishedMessage(CancellationTokenSource Source);
}
