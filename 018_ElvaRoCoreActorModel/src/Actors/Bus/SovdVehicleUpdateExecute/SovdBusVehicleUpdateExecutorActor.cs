/*
 * Runs a vehicle update package through SOVD and relays its progress to the requester. An execute
 * message starts the package, opens a server-sent-event status stream and forwards each status as
 * progress until a completed or failed status arrives. If the stream ends or breaks without a
 * final status, the actor switches to a recovery behavior that polls the package status on a
 * timer, guarded by a one-shot disconnection timeout. The first readable status cancels the
 * timeout and then finishes the update, fails it or reopens the stream. Progress lives in one
 * shared SingleProgress object: 25 after the start call, at least 50 once the trigger exists,
 * 50–99 mapped from device progress, and 100 on completion.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdateExecute;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;
using ElvaRo.ApciPlusWrapper.Domain;
using Sovd.Types.Interfaces;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace ElvaRo.Core.ActorModel.Actors.Bus.SovdVehicleUpdateExecute
{
  internal class SovdBusVehicleUpdateExecutorActor : ProdComActorBase
  {
    private readonly ISovdService sovdService;
    private readonly IMapperService mapperService;
    /// <summary>
    /// Used only in BeginRecovery, to read the polling interval and disconnection timeout settings
    /// for the connection and product.
    /// </summary>
    private readonly IDataSourceFactory dataSourceFactory;

    public SovdBusVehicleUpdateExecutorActor(ISovdService sovdService, IMapperService mapperService, IDataSourceFactory dataSourceFactory)
    {
      this.sovdService = sovdService;
      this.mapperService = mapperService;
      this.dataSourceFactory = dataSourceFactory;
    }

    /// <summary>
    /// Starts in Idle, the only behavior that handles execute messages.
    /// </summary>
    protected override void PreStart()
    {
      Become(Idle);
    }

    private void Idle()
    {
      ReceiveAsync<SovdBusVehicleUpdateExecuteMessage>(async message =>
      {
        var singleProgress = new SingleProgress();
        var replyTo = message.ReplyTo;
        // Actor references are captured once here and passed down, so the helpers and the Become
        // closures work with fixed references rather than reading Context.
        var parent = Context.Parent;
        var self = Context.Self;
        var system = Context.System;

        try
        {
          // Reports the progress as it stands before any remote call is made.
          replyTo.Tell(new SovdBusVehicleUpdateExecuteProgressMessage(singleProgress));

          await sovdService.ExecuteVehiclePackageAsync(message.Connection, message.UpdatePackageId);
          singleProgress.UpdateProgress(25u);
          replyTo.Tell(new SovdBusVehicleUpdateExecuteProgressMessage(singleProgress));

          await StreamAsync(message, singleProgress, self, parent, system);
        }
        catch (Exception ex)
        {
          // Failures from starting the package or from creating the SSE trigger land here. Stream
          // errors do not, because StreamAsync turns them into recovery.
          HandleError(ex, mapperService, replyTo, self, parent);
        }
      });
    }

    /// <summary>
    /// Follows the stream until a final status and returns after Finish or Fail; otherwise it hands
    /// over to recovery. Exceptions from CreateSseTriggerAsync are not caught here and reach the
    /// caller's handler.
    /// </summary>
    private async Task StreamAsync(SovdBusVehicleUpdateExecuteMessage message, SingleProgress singleProgress, IActorRef self, IActorRef parent, ActorSystem system)
    {
      var replyTo = message.ReplyTo;

      // The SSE trigger is created before consuming the first event.
      var controlResourcePath = await sovdService.CreateSseTriggerAsync(message.Connection, message.UpdatePackageId);
      // Math.Max keeps progress from moving back when this runs again after recovery, e.g. a value
      // of 80 stays 80 instead of dropping to 50.
      singleProgress.UpdateProgress(Math.Max(singleProgress.Value, 50u));
      replyTo.Tell(new SovdBusVehicleUpdateExecuteProgressMessage(singleProgress));

      try
      {
        await foreach (var status in sovdService.StreamSseStatusAsync(message.Connection, controlResourcePath))
        {
          ReportProgress(status, singleProgress, replyTo);

          if (IsCompleted(status))
          {
            Finish(message, singleProgress, status, parent);
            return;
          }

          if (IsFailed(status))
          {
            Fail(message, singleProgress, status, self, parent);
            return;
          }
        }
      }
      catch (Exception)
      {
        // Transport/protocol failure on the active stream. Resume recovery in-line.
      }

      // Reached both when the stream throws and when it ends without a completed or failed status.
      BeginRecovery(message, singleProgress, self, parent, system);
    }

    /// <summary>
    /// Enter the "waiting for SSE reconnection" state.
    ///
    /// The package status is polled until it can be read again, after which the stream is
    /// re-opened. If no status could be read before the disconnection timeout elapses, the
    /// update fails.
    /// </summary>
    private void BeginRecovery(
        SovdBusVehicleUpdateExecuteMessage message,
        SingleProgress singleProgress,
        IActorRef self,
        IActorRef parent,
        ActorSystem system)
    {
      // Resolve the vehicle update execution settings for this connection and product.
      var settings = dataSourceFactory.CreateDataSource(message.ConnectionInformation, message.ProductInformation).GetVehicleUpdateExecutionSettings();
      var pollInterval = TimeSpan.FromSeconds(settings.SsePollingIntervalSeconds);
      var disconnectionTimeout = TimeSpan.FromSeconds(settings.SseDisconnectionTimeoutSeconds);

      // The timeout is cancelable because the first successful status read in Recovering cancels
      // it; each recovery round schedules its own.
      var timeoutCancelable = system.Scheduler.ScheduleTellOnceCancelable(
        disconnectionTimeout,
        self,
        new SseDisconnectionTimedOutMessage(),
        self);

      // Only one poll tick is pending at a time. The poll handler schedules the next tick only
      // after a read throws or returns nothing.
      system.Scheduler.ScheduleTellOnce(
        pollInterval,
        self,
        new PollVehicleUpdateStatusMessage(),
        self);

      // Become replaces the Idle handlers, so an execute message arriving during recovery finds no
      // handler in this state.
      Become(() => Recovering(
        message,
        singleProgress,
        pollInterval,
        disconnectionTimeout,
        timeoutCancelable,
        self,
        parent,
        system));
    }

    private void Recovering(
        SovdBusVehicleUpdateExecuteMessage message,
        SingleProgress singleProgress,
        TimeSpan pollInterval,
        TimeSpan disconnectionTimeout,
        ICancelable timeoutCancelable,
        IActorRef self,
        IActorRef parent,
        ActorSystem system)
    {
      var replyTo = message.ReplyTo;

      ReceiveAsync<PollVehicleUpdateStatusMessage>(async _ =>
      {
        IVehicleUpdateStatus? status = null;
        try
        {
          status = await sovdService.GetVehicleUpdateStatusAsync(message.Connection, message.UpdatePackageId);
        }
        catch
        {
          // Package status reads may fail transiently; a failed read just schedules another poll tick.
        }

        // A null status is treated like a failed read: no progress is reported and the timeout
        // keeps running.
        if (status is null)
        {
          system.Scheduler.ScheduleTellOnce(pollInterval, self, new PollVehicleUpdateStatusMessage(), self);
          return;
        }

        // Any readable status ends the disconnection window, even one that is still in progress.
        timeoutCancelable.Cancel();
        ReportProgress(status, singleProgress, replyTo);

        if (IsCompleted(status))
        {
          Finish(message, singleProgress, status, parent);
          return;
        }

        if (IsFailed(status))
        {
          Fail(message, singleProgress, status, self, parent);
          return;
        }

        // Restores Idle before streaming, so the actor accepts execute messages again once the
        // reopened stream finishes. A further drop calls BeginRecovery, which switches back to
        // Recovering with a new timeout and poll tick.
        Become(Idle);
        try
        {
          await StreamAsync(message, singleProgress, self, parent, system);
        }
        catch (Exception recoveryException)
        {
          HandleError(recoveryException, mapperService, replyTo, self, parent);
        }
      });

      // Arrives only if no status was read within the disconnection timeout. The seconds are
      // formatted with the invariant culture, e.g. a 30-second timeout prints as "30".
      Receive<SseDisconnectionTimedOutMessage>(_ =>
      {
        HandleError(
            new TimeoutException($"Vehicle update package '{message.UpdatePackageId}' did not recover from an SSE disconnection within {disconnectionTimeout.TotalSeconds.ToString(CultureInfo.InvariantCulture)} seconds."),
            mapperService,
            replyTo,
            self,
            parent);
      });
    }

    /// <summary>
    /// Sends the final result at 100, then marks the progress completed. The completed message goes
    /// to the requester and also to the parent when that is a different actor, so the parent is not
    /// told twice.
    /// </summary>
    private void Finish(
        SovdBusVehicleUpdateExecuteMessage message,
        SingleProgress singleProgress,
        IVehicleUpdateStatus finalStatus,
        IActorRef parent)
    {
      var replyTo = message.ReplyTo;
      singleProgress.UpdateProgress(100u);
      var result = new VehicleUpdateExecuteResult
      {
        VehicleUpdateStatus = finalStatus,
      };

      replyTo.Tell(new SovdBusVehicleUpdateExecuteProgressMessage(singleProgress, result));
      singleProgress.MarkAsCompleted();

      var completed = new SovdBusVehicleUpdateExecuteCompletedMessage(singleProgress);
      replyTo.Tell(completed);
      if (!ReferenceEquals(replyTo, parent))
      {
        parent.Tell(completed);
      }
    }

    private void Fail(
        SovdBusVehicleUpdateExecuteMessage message,
        SingleProgress singleProgress,
        IVehicleUpdateStatus failedStatus,
        IActorRef self,
        IActorRef parent)
    {
      // Turns a failed status into an exception carrying the package id, the state as text and the
      // device's error message. It is then passed with the current progress to the base error
      // handler.
      var failure = new SovdVehicleUpdateExecutionFailedException(
          message.UpdatePackageId,
          failedStatus.State.ToString(),
          failedStatus.ErrorMessage);

      HandleError(singleProgress, failure, mapperService, message.ReplyTo, self, parent);
    }

    /// <summary>
    /// A null status counts as neither failed nor completed.
    /// </summary>
    private static bool IsFailed(IVehicleUpdateStatus? status)
    {
      return status?.Status == VehicleUpdateExecutionStatus.Failed;
    }

    private static void ReportProgress(IVehicleUpdateStatus status, SingleProgress singleProgress, IActorRef replyTo)
    {
      // Device progress 0 leaves the current value untouched; otherwise it maps into 50–99.
      // Progress 40 gives 50 + 20 = 70, while progress 100 gives 100 and is capped to 99, leaving
      // 100 for Finish.
      if (status.Progress > 0)
      {
        var actorProgress = 50u + status.Progress / 2;
        singleProgress.UpdateProgress(Math.Min(actorProgress, 99u));
      }

      // Every status is forwarded, even when the progress value did not change.
      var result = new VehicleUpdateExecuteResult
      {
        Progress = singleProgress.Value,
        VehicleUpdateStatus = status,
      };
      replyTo.Tell(new SovdBusVehicleUpdateExecuteProgressMessage(singleProgress, result));
    }

    private static bool IsCompleted(IVehicleUpdateStatus? status)
    {
      return status?.Status == VehicleUpdateExecutionStatus.Completed;
    }

    /// <summary>Recovery-state message: a tick of the polling scheduler while waiting for SSE to recover.</summary>
    private sealed record PollVehicleUpdateStatusMessage;

    /// <summary>Recovery-state message: the SSE-disconnection timeout window has elapsed.</summary>
    private sealed record SseDisconnectionTimedOutMessage;
  }
}
