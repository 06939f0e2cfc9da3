using System;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorConnection;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.MonitorConnection;

internal class BusConnectionMonitorActor : ProdComActorBase
{
    #region Fields

    private readonly ILogService logService;

    /// <summary>
    /// Starts enabled and is false while at least one pause requester is registered.
    /// </summary>
    private bool isMonitoringEnabled;

    /// <summary>
    /// Holds the last check that arrived while paused, so resuming can restart the cycle. Only the
    /// most recent one is kept.
    /// </summary>
    private BusMonitorConnectionMessage originalMessage;

    /// <summary>
    /// The same requester is registered at most once. Two pauses from one requester need only one
    /// resume.
    /// </summary>
    private readonly IList<IActorRef> pauseRequesterList;

    #endregion

    #region Initialization -

    public BusConnectionMonitorActor(ILogService logService)
    {
        this.logService = logService;

        isMonitoringEnabled = true;
        pauseRequesterList = new List<IActorRef>();
    }

    #endregion

    #region Akka hooks

    /// <summary>
    /// Startup hook:
    /// - Moves to the 'Idle' state.
    /// </summary>
    protected override void PreStart() => Become(() => Idle());

    #endregion

    #region States

    /// <summary>
    /// The default state: when receiving messages of the types:
    /// - 'BusMonitorConnectionMessage' will transit to 'Busy'.
    /// - Any other message (which was not already processed by the previous handler) will be ignored.
    /// </summary>
    private void Idle() 
    {
        Receive<BusMonitorConnectionMessage>(CheckConnectionAndTransitToSelf);
        // Pause, resume and other messages that arrive while idle are dropped, so a pause sent
        // before monitoring starts has no effect.
        Receive<IMessage>(message => { });
    }

    /// <summary>
    /// When receiving messages of the types:
    /// - 'BusPauseMonitorConnectionMessage': registers the requester and pauses the monitoring.
    /// - 'BusResumeMonitorConnectionMessage': unregisters the requester and resumes the monitoring when no requester is left.
    /// - 'BusMonitorConnectionMessage': will call 'CheckConnectionMessageAndRequestPause' which performs the actual monitoring.
    /// </summary>
    private void Busy()
    {
        Receive<BusPauseMonitorConnectionMessage>(PausseMonitorring);
        Receive<BusResumeMonitorConnectionMessage>(ResumeMonitoring);
        Receive<BusMonitorConnectionMessage>(CheckConnectionMessageAndRequestPause);
    }

    #endregion

    #region Handle Functions

    /// <summary>
    /// The request is re-sent to Self after switching to Busy, so the check itself runs in the Busy
    /// handler.
    /// </summary>
    private void CheckConnectionAndTransitToSelf(BusMonitorConnectionMessage message)
    {
        // Transit to busy
        Become(() => Busy());

        // Handle connection check request
        Self.Tell(message);
    }

    private void PausseMonitorring(BusPauseMonitorConnectionMessage message)
    {
        logService.Info($"Pause connection monitoring requested by {message.Requester.Path.Name}");
        if (!this.pauseRequesterList.Contains(message.Requester))
        {
            this.pauseRequesterList.Add(message.Requester);
        }

        // Always false here, because the list holds at least the requester that was just added.
        this.isMonitoringEnabled = this.pauseRequesterList.IsNullOrEmpty();
    }

    private void ResumeMonitoring(BusResumeMonitorConnectionMessage message)
    {
        logService.Info($"Resume connection monitoring requested by {message.Requester.Path.Name}");
        if (this.pauseRequesterList.Contains(message.Requester))
        {
            this.pauseRequesterList.Remove(message.Requester);
        }

        // Monitoring resumes only when the last requester has resumed. Other requesters keep it
        // paused.
        this.isMonitoringEnabled = this.pauseRequesterList.IsNullOrEmpty();
        if (this.isMonitoringEnabled && this.originalMessage is not null)
        {
            // Re-sends the check that was held while paused, so the one-second cycle continues. It
            // is cleared so it is not replayed twice.
            this.Self.Tell(this.originalMessage);
            this.originalMessage = null;
        }
    }

    private void CheckConnectionMessageAndRequestPause(BusMonitorConnectionMessage message)
    {
        if (message.Connection is null)
        {
            logService.Warn("NO connection to monitor");

            message.ReplyTo.Tell(new BusMonitorConnectionStatusReportMessage(ConnectionStatus.Disconnected));

            // Transit to 'Idle'
            Become(() => Idle());
            return;
        }

        // While paused, no check is run and nothing is rescheduled, so the cycle stops until a
        // resume re-sends this message.
        if (!this.isMonitoringEnabled)
        {
            this.originalMessage = message;
            return;
        }

        // A throwing adapter is treated like a disconnected one: an Offline report is sent and the
        // actor returns to Idle.
        try
        {
            // Check the connection status of the link
            var connectionStatus = message.Adapter.IsConnected(message.Connection);

            if (!connectionStatus)
            {
                logService.Warn($"{message.Adapter} Disconnected");

                // Send status report
                message.ReplyTo.Tell(new BusMonitorConnectionStatusReportMessage(ConnectionStatus.Disconnected));

                // Go to Idle state
                Become(() => Idle());
            }
            else
            {
                // Send status report
                message.ReplyTo.Tell(new BusMonitorConnectionStatusReportMessage(ConnectionStatus.Connected));

                // Schedule the next check one second in the future
                Context.System.Scheduler.ScheduleTellOnceCancelable(
                    TimeSpan.FromSeconds(1),
                    Self,
                    message,
                    Self);
            }
        }
        catch (Exception exception)
        {
            logService.Error($"{message.Adapter} Communication lost with adapter\n{exception.CreateReport()}");

            // Send status report
            message.ReplyTo.Tell(new BusMonitorConnectionStatusReportMessage(ConnectionStatus.Disconnected));

            // Go to Idle state
            Become(() => Idle());
        }
    } 

    #endregion
}
