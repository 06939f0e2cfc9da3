namespace ElvaRo.Core.ActorModel.Actors.Adapter.MonitorConnection;

using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Adapter.MonitorConnection;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorConnection;
using ElvaRo.Core.Interfaces;
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Immutable;

/// <summary>
/// Represents the adapter connection monitoring process.
/// </summary>
internal class AdapterConnectionMonitorActor : ProdComActorBase
{
    private readonly ILogService logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdapterConnectionMonitorActor"/> class.
    /// </summary>
    public AdapterConnectionMonitorActor(ILogService logService)
    {
        this.logger = logService;
    }

    /// <inheritdoc />
    protected override void PreStart()
    {
        // Start idle, so only monitor requests are handled.
        this.Become(() => this.Idle());
    }

    private void Idle()
    {
        this.Receive<AdapterMonitorConnectionMessage>(this.HandleMonitorConnection);
    }

    /// <summary>
    /// The elements are nullable so FirstOrDefault yields null when nothing matches, and HasValue
    /// can tell that apart from the first enum value.
    /// </summary>
    private static IImmutableList<ProtocolType?> GetPrioritizedProtocol()
        => [ProtocolType.Iso15765, ProtocolType.J1939, ProtocolType.J1587];

    private void HandleMonitorConnection(AdapterMonitorConnectionMessage message)
    {
        if (message.BusActorList.IsNullOrEmpty())
        {
            this.logger.Warn(nameof(AdapterMonitorConnectionMessage) + " BusActorList Empty");
            return;
        }

        if (message.Adapter is null)
        {
            this.logger.Warn(nameof(AdapterMonitorConnectionMessage) + " Adapter Empty");
            return;
        }

        // Priority order decides, not the bus list order: Iso15765 beats J1939 beats J1587. With
        // buses for J1587 and J1939, J1939 is chosen.
        var protocol = GetPrioritizedProtocol().FirstOrDefault(x => message.BusActorList.Any(y => y.Key.ProtocolType.Equals(x)));
        if (!protocol.HasValue)
        {
            this.logger.Warn(nameof(AdapterMonitorConnectionMessage) + " NO protocol found.");
            return;
        }

        // Look up the bus by the chosen protocol; First cannot throw because line 58 found a
        // match. With several buses on one protocol, the first in list order wins.
        var busActor = message.BusActorList.First(x => x.Key.ProtocolType.Equals(protocol)).Value;

        busActor.Tell(new BusMonitorConnectionMessage(message.Adapter, this.Self));

        // Now we need to wait for updates, until it is connected. It should be a blocking state when no state update is given
        this.Become(() => this.Busy(message.ReplyTo!));
    }

    private void Busy(IActorRef replyTo)
    {
        this.Receive<BusMonitorConnectionStatusReportMessage>(message =>
        {
            replyTo.Tell(new AdapterMonitorConnectionStatusReportMessage(message.ConnectionStatus));
        });

        // Registered after the status handler, so status reports match first; any other IMessage,
        // including a new monitor request, is only logged.
        this.Receive<IMessage>(message =>
        {
            this.logger.Warn($"Received {message} from {this.Sender.Path}. Already Monitoring.");
        });
    }
}
