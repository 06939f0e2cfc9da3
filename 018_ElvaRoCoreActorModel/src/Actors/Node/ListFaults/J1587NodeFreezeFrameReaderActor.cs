/*
 * Reads the freeze frames of one J1587 node by passing the parameter reading to a child
 * J1587NodeParameterListerActor. In Idle, a read request builds parameter inputs from the fault
 * list through the freeze-frame service, creates the child, switches to ReadingParameters and
 * sends the child its request. Each progress reply stores parameter values in the freeze-frame
 * service and is forwarded to the requester. On completion the service writes the freeze frames
 * into the message's fault list, which is returned before the completed message. An error cancels
 * the token, stops the child and is reported through HandleError to the parent.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Actors.Node.ListParameters;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Node.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Node.ListParameters;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Node.ListFaults;

/// <summary>
/// J1587NodeFreezeFrameReaderActor reads the freeze frames of a %Node
/// </summary>
class J1587NodeFreezeFrameReaderActor : ProdComActorBase
{
    private readonly IMapperService mapperService;
    private readonly ILogService logService;
    private readonly IFreezeFrameService freezeFrameService;

    /// <summary>
    /// Declares that the J1587NodeFreezeFrameReaderActor actor class takes an IApciPlusService as constructor
    /// </summary>
    public J1587NodeFreezeFrameReaderActor(
        IApciPlusService apciPlusService,
        IMapperService mapperService,
        ILogService logService,
        IDataSourceFactory dataSourceFactory,
        IMetadataServiceFactory metadataServiceFactory,
        IFreezeFrameService freezeFrameService)
    {
        // Becoming Idle first means only J1587NodeReadFreezeFrameMessage is handled until a read
        // starts.
        Become(Idle);
        this.mapperService = mapperService;
        this.logService = logService;
        this.freezeFrameService = freezeFrameService;
    }

    /// <summary>
    /// This is the actor's own progress. It is marked complete in FinalizeActor and passed to
    /// HandleError on failure.
    /// </summary>
    private readonly SingleProgress progress = new();

    private void Idle()
    {
        ReceiveAsync<J1587NodeReadFreezeFrameMessage<IJ1587Node>>(ReadFreezeFrames);
    }

    private void Busy(CancellationTokenSource? cancellationTokenSource)
    {
        // In an Akka ReceiveActor the first matching handler wins, so this must stay ahead of the
        // catch-all IMessage handler.
        Receive<CancelMessage>(message =>
        {
            cancellationTokenSource?.Cancel();
        });

        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message, "Busy", $"Busy, no other action can be performed now. {message.GetType().Name}"));
        });
    }

    private async Task ReadFreezeFrames(J1587NodeReadFreezeFrameMessage<IJ1587Node> message)
    {
        try
        {
            // The source is handed to ReadingParameters so that an ErroredMessage can cancel it.
            var cancellationTokenSource = new CancellationTokenSource();
            // Only one node is passed in, so only inputs[0] is forwarded to the child.
            var inputs = freezeFrameService.GetListParameterInputs(message.ConnectionInformation,
                message.ProductInformation, message.FaultList, [message.Node]);
            
            // Sized for one child, which starts at EmptyProgress until its first report.
            var compositionProgress = new CompositionProgress(1);
            var nodeParameterListerActor = Context.CreateActor<J1587NodeParameterListerActor>();
            compositionProgress.AddProgress(nodeParameterListerActor, EmptyProgress.Instance);
            
            // Switching behaviour means a second read request that arrives during the read gets an
            // InvalidStateMessage instead of starting another child.
            Become(() => ReadingParameters(message, nodeParameterListerActor, compositionProgress, cancellationTokenSource));
            // Self is given as the reply target, so the child's progress and completion come back
            // to the ReadingParameters handlers.
            nodeParameterListerActor.Tell(new NodeListParametersMessage(Self, message.Connection,
                message.ConnectionInformation, message.ProductInformation, "",
                inputs[0], message.Node));
        }
        catch (Exception e)
        {
            logService.Error($"Errored: {e.CreateReport()}");
            HandleError(progress, e, mapperService, Context.Parent, Self, Context.Parent);
        }
    }

    private void ReadingParameters(J1587NodeReadFreezeFrameMessage<IJ1587Node> freezeFrameMessage, IActorRef nodeParameterListerActor, CompositionProgress compositionProgress, CancellationTokenSource? cancellationTokenSource)
    {
        Receive<NodeListParametersProgressMessage>(message =>
        {
            // Progress is keyed by Sender, which is the child registered above.
            compositionProgress.UpdateProgress(Sender, message.Progress);

            if (message.Value?.Parameter != null)
            {
                // Parameter ids that are not Doid yield null here, and their values are then not
                // stored.
                var id = message.Value.Parameter.Id as Doid;
                
                // Values are stored per node id together with the Doid code, so the service can
                // later match them to faults.
                if (id != null)
                foreach (var freezeFrameParameterResults in message.Value.Parameter?.ParameterValues!)
                {
                    freezeFrameService.UpdateParameterResult((IMid)freezeFrameParameterResults.NodeId, id!.Code,
                        message.Value.Parameter);
                }    
            }

            // The requester gets a progress update for every child report, even when it carries no
            // parameter.
            freezeFrameMessage.ReplyTo.Tell(new J1587NodeReadFreezeFrameProgressMessage(compositionProgress));
        });
        
        Receive<NodeListParametersCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            FinalizeActor(freezeFrameMessage, compositionProgress);
        });
        
        Receive<ErroredMessage>(message =>
        {
            // Clean up
            cancellationTokenSource?.Cancel();
            // PoisonPill stops the child once it has handled any messages already queued ahead of
            // it.
            nodeParameterListerActor.Tell(PoisonPill.Instance);
            HandleError(progress, message.Exception, mapperService, Context.Parent, Self, Context.Parent);
        });
        
        // Registered last, so the specific handlers above take their messages first.
        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message, "ReadingParameters", $"Busy, no other action can be performed now. {message.GetType().Name}"));
        });
    }

    private void FinalizeActor(J1587NodeReadFreezeFrameMessage<IJ1587Node> freezeFrameMessage, CompositionProgress compositionProgress)
    {
        // This uses the values stored during ReadingParameters, so it must run before the fault
        // list is sent back.
        freezeFrameService.SetFreezeFramesIntoFaultList(freezeFrameMessage.FaultList, freezeFrameMessage.Node);
        freezeFrameMessage.ReplyTo.Tell(new J1587NodeReadFreezeFrameProgressMessage(compositionProgress, freezeFrameMessage.FaultList));

        progress.MarkAsCompleted();
        // The completed message is sent only after the progress message that carries the filled
        // fault list.
        var completed = new J1587NodeReadFreezeFrameCompletedMessage(compositionProgress);
        freezeFrameMessage.ReplyTo.Tell(completed, Self);

        // If the original request was not from the parent, we need to let the parent know too, so it can cleanup its states.
        if (!Context.Parent.Equals(freezeFrameMessage.ReplyTo))
        {
            Context.Parent.Tell(completed, Self);
        }
    }
}
