/*
 * Sends a request to put a node into normal mode to every bus actor whose protocol is supported
 * (only J1587 here). It then combines their progress, completion and error replies into one
 * CompositionProgress that it reports to the requester. The actor starts Idle. A valid request
 * sends one bus message per matching bus and switches to Busy, bound to that request's ReplyTo.
 * Final completion or error is also told to the parent.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.SetNodeNormalMode;
using ElvaRo.Core.ActorModel.Messages.Bus.SetNodeNormalMode;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System.Diagnostics.CodeAnalysis;
using Akka.Event;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.SetNodeNormalMode;

internal class AdapterNodeNormalModeSetterActor : ProdComActorBase
{
	private readonly IMapperService mapperService;
    private readonly ILogService logService;

    public AdapterNodeNormalModeSetterActor([DisallowNull] IMapperService mapperService, [DisallowNull] ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);
		this.mapperService = mapperService;
		this.logService = logService;

        Become(Idle);
    }

	/// <summary>
	/// Both the node's protocol and each bus key's protocol must be in this list; anything else
	/// gets an immediate SupportedProtocolsNotFoundException reply.
	/// </summary>
	private static readonly IReadOnlyList<ProtocolType> supportedProtocols = [ProtocolType.J1587];
	private CompositionProgress compositionProgress = null!; // This value is assigned when SetNodeNormalModeMessage is received.
    
    private void Idle()
    {
        Receive<AdapterSetNodeNormalModeMessage>(message =>
        {
            try
            {
                var isSupported = supportedProtocols.Contains(message.NodeId.Protocol);
                var busActors = message.BusActors.Where(busActor => supportedProtocols.Contains(busActor.Key.ProtocolType)).ToList();
                // With two bus actors of which one is J1587, busActors holds one entry; with none,
                // the request is refused and the actor stays Idle, so a later request can still be
                // taken.
                if (isSupported is false || busActors.IsNullOrEmpty())
                {
                    message.ReplyTo.Tell(new ErroredMessage(new SupportedProtocolsNotFoundException(supportedProtocols), ErroredProgress.Instance));
                    return;
                }

                // One slot per matching bus, so completion is judged against all buses that were
                // messaged.
                compositionProgress = new CompositionProgress(busActors.Count);

                var busMessages = busActors.Select(busActor => new { BusActor = busActor.Value, Message = CreateBusSetNodeNormalModeMessage(busActor.Key, Self, message.NodeId) });

                // ToList builds every message before any Tell, so an unsupported connection type
                // or a node id that is not an IMid throws here before any bus is contacted, and
                // the catch reports it.
                foreach (var busMessage in busMessages.Where(x => x.Message is not null).ToList())
                {
                    busMessage.BusActor.Tell(busMessage.Message);
                }

                Become(() => Busy(message.ReplyTo));
            }
            catch (Exception e)
            {
                logService.Error($"Errored: {e.CreateReport()}");
                HandleError(ErroredProgress.Instance, e, mapperService, message.ReplyTo, Self, Context.Parent);
            }
        });
    }

    private void Busy(IActorRef replyTo)
    {
	    Receive<ErroredMessage>(message =>
	    {
		    // Each bus error is recorded, but the error is passed on only once the combined status
		    // has become Errored, as CompositionProgress decides.
		    compositionProgress.MarkAsErrored();
		    if (compositionProgress.Status == ProgressStatus.Errored)
		    {
			    var erroredMessage = new ErroredMessage(message.Exception, compositionProgress);
			    replyTo.Tell(erroredMessage);
			    Context.Parent.Tell(erroredMessage);
		    }
	    });
        
        Receive<BusSetNodeNormalModeProgressMessage>
        (message =>
		    {
            	// Sender picks which bus slot to update, so replies must come from the bus actors
            	// themselves.
            	compositionProgress.UpdateProgress(Sender, message.Progress);

				replyTo.Tell(new AdapterSetNodeNormalModeProgressMessage(compositionProgress));
			}
		);

		Receive<BusSetNodeNormalModeCompletedMessage>(message =>
		{
			compositionProgress.UpdateProgress(Sender, message.Progress);

			// Completion goes to both requester and parent only when every bus has finished;
			// earlier completions are reported to the requester as progress.
			if (compositionProgress.Status.IsFinished())
			{
                var completed = new AdapterSetNodeNormalModeCompletedMessage(compositionProgress);
                replyTo.Tell(completed);
				Context.Parent.Tell(completed);
            }
			else
			{
				replyTo.Tell(new AdapterSetNodeNormalModeProgressMessage(compositionProgress));
			}
		});
    }
    
    private static IMessage? CreateBusSetNodeNormalModeMessage(IConnectionInformation connectionInformation, IActorRef replyTo, INodeId nodeId)
    {
        // Only J1587 connections map to a message and any other type throws, so this never
        // actually returns null.
        return connectionInformation switch
        {
            IJ1587ConnectionInformation => new J1587BusSetNodeNormalModeMessage(replyTo, (IMid)nodeId),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation), $"{connectionInformation.ProtocolType} is NOT supported")
        };
    }
}
