using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Akka.Actor;
using Akka.Util.Internal;
using ElvaRo.Core.ActorModel.Actors.ProdCom.Disconnect;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Adapter.MonitorConnection;
using ElvaRo.Core.ActorModel.Messages.ProdCom.Disconnect;
using ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorConnection;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.MonitorConnection;

/// <summary>
/// Starts Idle, moves to Busy once adapters are subscribed, and to Disconnecting on a drop or an
/// explicit disconnect; once the disconnect completes it returns to Idle for the next connection.
/// </summary>
internal class ProdComConnectionMonitorActor : ProdComActorBase
{
    private readonly List<IObserver<IMonitorConnectionResult>> observerList;
    private readonly ILogService logService;

    /// <summary>
    /// Last status reported by an adapter; null until the first report, so late subscribers get
    /// nothing until then.
    /// </summary>
    private ConnectionStatus? connectionStatus;

    public ProdComConnectionMonitorActor(ILogService logService)
    {
        observerList = [];
        this.logService = logService;
    }

    /// <summary>
    /// Behaviour is chosen here rather than in the constructor, so a restart also begins in Idle.
    /// </summary>
    protected override void PreStart()
    {
        Become(Idle);
    }

    private void Idle()
    {
        Receive<ProdComMonitorConnectionMessage>(HandleMonitorConnection);

        Receive<IMessage>(LogIgnoredWhileIdle);
    }

    /// <summary>
    /// The adapter list is captured so a later drop can hand the same adapters to the disconnector.
    /// </summary>
    private void Busy(IImmutableList<IActorRef> adapterList)
    {
        Receive<ProdComMonitorConnectionMessage>(message =>
        {
            if (!message.ObservableList.IsNullOrEmpty())
            {
                observerList.AddRange(message.ObservableList);

                // Observers added while Busy get the current status right away instead of waiting
                // for the next change.
                if (connectionStatus is not null)
                {
                    message.ObservableList.ForEach(observer =>
                        observer.OnNext(new MonitorConnectionResult(connectionStatus.Value)));
                }
            }
        });

        Receive<DisconnectMessage>(_ =>
        {
            Become(Disconnecting);
        });

        Receive<AdapterMonitorConnectionStatusReportMessage>(message =>
        {
            // Disconnected is handled before the duplicate check, so it always triggers a
            // disconnect, even as the first report.
            if (message.ConnectionStatus == ConnectionStatus.Disconnected)
            {
                Context.Parent.Tell(new ProdComMonitorConnectionDisconnectMessage());
                var disconnector = Context.CreateActor<ProdComDisconnectorActor>();

                logService.Warn("Connection Status Changed to Disconnected. Disconnecting...");
                // Switching before telling the disconnector means further status reports and
                // subscriptions are ignored during teardown.
                Become(Disconnecting);
                disconnector.Tell(new ProdComDisconnectMessage(adapterList));
                return;
            }

            // Only changes are forwarded; repeating the same status sends observers nothing.
            if (connectionStatus.HasValue)
            {
                if (connectionStatus.Value.Equals(message.ConnectionStatus))
                    return;
            }

            connectionStatus = message.ConnectionStatus;

            observerList.ForEach(observer => observer.OnNext(new MonitorConnectionResult(message.ConnectionStatus)));
        });
    }

    private void Disconnecting()
    {
        Receive<ProdComDisconnectCompletedMessage>(message =>
        {
            ReportDisconnected();

            // When the parent itself sent the completion, echoing it back would return its own
            // message to it. Otherwise the sender is this actor's own disconnector, now done.
            if (!Sender.Equals(Context.Parent))
            {
                Context.Parent.Tell(message);
                Sender.Tell(PoisonPill.Instance);
            }

            // The observers were completed above, and the next connection starts without a status.
            observerList.Clear();
            connectionStatus = null;
            Become(Idle);
        });

        Receive<IMessage>(message => logService.Warn($"Ignoring message of type {message.GetType().Name} while disconnecting."));
    }

    /// <summary>
    /// Every observer gets a final Disconnected followed by completion, so no further OnNext may
    /// follow. The newest observers are told first: the first one, the status watch that the
    /// facade subscribes when Connect completes, disposes the connection service on Disconnected,
    /// which fails every observer still registered.
    /// </summary>
    private void ReportDisconnected()
    {
        Enumerable.Reverse(observerList).ToList().ForEach(observer =>
        {
            observer.OnNext(new MonitorConnectionResult(ConnectionStatus.Disconnected));
            observer.OnCompleted();
        });
    }

    private void HandleMonitorConnection(ProdComMonitorConnectionMessage message)
    {
        if (!message.ObservableList.IsNullOrEmpty())
        {
            observerList.AddRange(message.ObservableList);
        }

        // Adapters report back to Self, which is how AdapterMonitorConnectionStatusReportMessage
        // reaches Busy.
        message.AdapterList.ForEach(adapterActor =>
        {
            adapterActor.Tell(new AdapterMonitorConnectionMessage(Self));
        });

        if (connectionStatus is not null)
        {
            // Uses the null-conditional form because ObservableList may be null here, unlike in
            // the guarded block above.
            message.ObservableList?.ForEach(observer =>
                observer.OnNext(new MonitorConnectionResult(connectionStatus.Value)));
        }

        Become(() => Busy(message.AdapterList));
    }

    private void LogIgnoredWhileIdle(IMessage message)
    {
        logService.Warn($"Ignoring message of type {message.GetType().Name} while idle.");
    }
}
