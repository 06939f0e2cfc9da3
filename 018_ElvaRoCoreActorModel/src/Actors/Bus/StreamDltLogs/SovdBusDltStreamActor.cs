using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages.Bus.StreamDltLogs;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.StreamDltLogs;

/// <summary>
/// Main actor that streams SOVD DLT logs through a trigger and its observed resource.
/// Responsibilities: start/update handling, background stream task, trigger delete on exit.
/// </summary>
internal class SovdBusDltStreamActor : ProdComActorBase
{
    private readonly Sovd.Types.Interfaces.ISovdService _sovdService;
    private readonly ElvaRo.Core.Interfaces.ILogService _logService;
    private readonly FileLogOptions _fileLogOptions;
    private readonly InternalOptions _internalOptions;

    private CancellationTokenSource? cts;
    private ICancelable? renewalSchedule;

    public SovdBusDltStreamActor(
        Sovd.Types.Interfaces.ISovdService sovdService,
        ElvaRo.Core.Interfaces.ILogService logService,
        FileLogOptions fileLogOptions,
        InternalOptions internalOptions) : base()
    {
        _sovdService = sovdService;
        _logService = logService;
        _fileLogOptions = fileLogOptions;
        _internalOptions = internalOptions;
    }

    protected override void PreStart()
    {
        Become(Idle);
    }

    protected override void PostStop()
    {
        cts?.Cancel();
        renewalSchedule?.Cancel();
        base.PostStop();
    }

    private void Idle()
    {
        Receive<SovdBusDltStreamStartMessage>(message =>
        {
            // Defensive cancel of any token left from an earlier run before replacing it.
            cts?.Cancel();
            cts = new CancellationTokenSource();
            Become(Streaming);
            // The background task gets Self captured here because Self is not valid outside the
            // actor's message handling; it reports back only by Tell.
            _ = RunAsync(Self, message.Connection, cts.Token);
        });
    }

    private void Streaming()
    {
        // New start message while streaming: cancel current stream and restart with new connection
        Receive<SovdBusDltStreamStartMessage>(message =>
        {
            // Cancel the old stream first; its finally block will still send StreamEnded, which
            // carries the old run's token and is therefore ignored.
            cts?.Cancel();
            renewalSchedule?.Cancel();
            cts = new CancellationTokenSource();
            _ = RunAsync(Self, message.Connection, cts.Token);
        });

        // Sent by the background task after the trigger is ready
        Receive<TriggerReady>(message =>
        {
            // Renewal fires at 90% of the lifetime, e.g. 60 s gives 54 s, leaving a margin before
            // the trigger expires.
            var interval = TimeSpan.FromSeconds(message.LifetimeSeconds * 0.9);
            renewalSchedule = Context.System.Scheduler.ScheduleTellOnceCancelable(
                interval, Self, new RenewTrigger(message.Connection, message.TriggerId, message.LifetimeSeconds), Self);
        });

        // Fired 90 % into the lifetime window: extend the trigger lifetime, then reschedule
        ReceiveAsync<RenewTrigger>(async message =>
        {
            // A cancelled or absent token means the stream is stopping, so the trigger is not
            // extended.
            if (cts == null || cts.IsCancellationRequested)
                return;
            try
            {
                // Awaited on the actor's context, which the rescheduling below needs.
                await _sovdService.UpdateDltTriggerLifetimeAsync(
                    message.Connection, message.TriggerId, message.LifetimeSeconds);
                _logService.Debug($"DLT trigger '{message.TriggerId}' lifetime renewed for {message.LifetimeSeconds}s.");

                // Checked again after the await, because a stop may have arrived while the renewal
                // call was in flight.
                if (!cts.IsCancellationRequested)
                {
                    var interval = TimeSpan.FromSeconds(message.LifetimeSeconds * 0.9);
                    renewalSchedule = Context.System.Scheduler.ScheduleTellOnceCancelable(
                        interval, Self, message, Self);
                }
            }
            catch (Exception ex)
            {
                // A failed renewal is only logged and not rescheduled, so the trigger then lapses
                // at its current lifetime.
                _logService.Warn($"Failed to renew DLT trigger lifetime for '{message.TriggerId}': {ex.Message}");
            }
        });

        // Clearing the schedule keeps a stale RenewTrigger from being cancelled twice or renewing
        // after the stream ended. Only the current run's end counts, not that of a replaced run.
        Receive<StreamEnded>(message =>
        {
            if (message.Token != cts?.Token)
                return;

            cts?.Cancel();
            renewalSchedule?.Cancel();
            renewalSchedule = null;
            Become(Idle);
        });
    }

    /// <summary>
    /// Sent from RunAsync to the actor after the trigger is ready.
    /// </summary>
    private sealed record TriggerReady(ISovdConnection Connection, string TriggerId, int LifetimeSeconds);

    /// <summary>
    /// Sent to the actor 90 % into the lifetime window to extend the trigger.
    /// </summary>
    private sealed record RenewTrigger(ISovdConnection Connection, string TriggerId, int LifetimeSeconds);

    /// <summary>
    /// Sent from RunAsync to the actor after the stream and all cleanup is done.
    /// </summary>
    private sealed record StreamEnded(string TriggerId, CancellationToken Token);

    private async Task RunAsync(IActorRef self, ISovdConnection connection, CancellationToken cancellationToken)
    {
        Sovd.Types.DltTriggerResponse? trigger = null;
        try
        {
            trigger = await _sovdService.CreateDltTriggerAsync(
                connection, _internalOptions.DltStreamLifetimeSeconds).ConfigureAwait(false);

            // Both the id and the observed resource are needed: the id for renewal and delete, the
            // resource to stream from.
            if (string.IsNullOrWhiteSpace(trigger?.Id) || string.IsNullOrWhiteSpace(trigger.ObservedResource))
            {
                _logService.Warn("DLT trigger creation returned empty id or observed_resource — skipping stream.");
                return;
            }

            if (cancellationToken.IsCancellationRequested)
                return;

            // A non-positive lifetime from the service falls back to the configured lifetime.
            var lifetime = trigger.Lifetime > 0 ? trigger.Lifetime : _internalOptions.DltStreamLifetimeSeconds;

            // Signal the actor to schedule renewal now that we know the real trigger
            self.Tell(new TriggerReady(connection, trigger.Id, lifetime));

            await _sovdService.StreamDltLogsAsync(
                connection,
                trigger.ObservedResource,
                BuildLogFilePath,
                _fileLogOptions.FileSize,
                cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // Normal stop: user or actor stop
        }
        catch (Exception ex)
        {
            _logService.Warn($"DLT streaming error: {ex}");
        }
        finally
        {
            // Notify actor to reset state
            self.Tell(new StreamEnded(trigger?.Id ?? string.Empty, cancellationToken));

            // Delete runs only when a trigger id exists, including after cancellation or a
            // streaming error.
            if (!string.IsNullOrWhiteSpace(trigger?.Id))
            {
                try
                {
                    await _sovdService.DeleteDltTriggerAsync(connection, trigger.Id).ConfigureAwait(false);
                }
                catch (Exception deleteEx)
                {
                    _logService.Warn($"Failed to delete DLT trigger '{trigger.Id}': {deleteEx.Message}");
                }
            }
        }
    }

    private string BuildLogFilePath()
    {
        // Millisecond timestamp, e.g. Dlt_20240101120000123.log; two files requested within one
        // millisecond would get the same name.
        var timestamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
        return Path.Combine(_fileLogOptions.Directory.FullName, $"Dlt_{timestamp}.log");
    }
}
