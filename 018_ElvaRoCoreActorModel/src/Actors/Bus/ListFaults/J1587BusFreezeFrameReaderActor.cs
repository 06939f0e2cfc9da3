/*
 * Reads J1587 freeze frames for a fault list by handing the parameter reading to a child
 * J1587BusParameterListerActor and then writing the results back into the faults. The actor starts
 * in Idle. A read request gets parameter inputs from the freeze frame service, creates the child,
 * switches to ReadingParameters and sends the child one list request. Each progress reply stores
 * values per MID in the freeze frame service and is relayed to the requester. On completion those
 * stored results are written into the fault list, so every UpdateParameterResult call comes before
 * SetFreezeFramesIntoFaultList.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListFaults;

internal class J1587BusFreezeFrameReaderActor
    : ProdComActorBase
{
    /// <summary>
    /// Marked completed only in FinalizeActor and passed to HandleError on failure; the progress
    /// reported to requesters comes from compositionProgress instead.
    /// </summary>
    private readonly SingleProgress progress = new SingleProgress();

    private readonly IMapperService mapperService;

    private readonly ILogService logService;

    private readonly IFreezeFrameService freezeFrameService;

    public J1587BusFreezeFrameReaderActor(IApciPlusService apciPlusService,
        IMapperService mapperService,
        ILogService logService,
        IDataSourceFactory dataSourceFactory,
        IMetadataServiceFactory metadataServiceFactory,
        IFreezeFrameService freezeFrameService
        )
    {
        Become(() => Idle());
        this.mapperService = mapperService;
        this.logService = logService;
        this.freezeFrameService = freezeFrameService;
    }

    private void Idle()
    {
        ReceiveAsync<J1587BusReadFreezeFrameMessage<IJ1587Node, IMid>>(ReadFreezeFrames);
    }

    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        Receive<CancelMessage>(message =>
        {
            cancellationTokenSource?.Cancel();
        });

        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message, nameof(Busy), $"{nameof(Busy)}, no other action can be performed now. {message.GetType().Name}"));
        });
    }

    private async Task ReadFreezeFrames(J1587BusReadFreezeFrameMessage<IJ1587Node, IMid> message)
    {
        // Kept by ReadingParameters so that CancelMessage and ErroredMessage can cancel it; it is
        // not included in the request sent to the child.
        var cancellationTokenSource = new CancellationTokenSource();

        try
        {
            var parameterListInputList =
                freezeFrameService.GetListParameterInputs(message.ConnectionInformation, message.ProductInformation,
                    message.FaultList, message.NodeActors.Keys.ToList());

            // One slot for the single child, which holds EmptyProgress until the child's first
            // report replaces it.
            var compositionProgress = new CompositionProgress(1);
            var busParameterListerActor = Context.CreateActor<J1587BusParameterListerActor>();
            compositionProgress.AddProgress(busParameterListerActor, EmptyProgress.Instance);

            // Switching before the Tell puts the actor in ReadingParameters when the child's
            // replies are processed, since Idle has no handlers for them.
            Become(() => ReadingParameters(message, busParameterListerActor, compositionProgress,
                cancellationTokenSource));

            // Self is the reply target, so the child's progress, completion and error messages
            // come back to this actor; node keys are cast from IJ1587Node to INode for the generic
            // list message.
            busParameterListerActor.Tell(new BusListParametersMessage(Self, message.Connection, string.Empty,
                message.ConnectionInformation, message.ProductInformation, parameterListInputList,
                message.NodeActors?.ToDictionary(kvp => (INode)kvp.Key, kvp => kvp.Value)));
        }
        catch (Exception ex)
        {
            // If the failure happens before Become, the actor stays in Idle and can accept a new
            // request.
            logService.Error($"Errored: {ex.CreateReport()}");
            HandleError(progress, ex, mapperService, Context.Parent, Self, Context.Parent);
        }
    }

    private void ReadingParameters(J1587BusReadFreezeFrameMessage<IJ1587Node, IMid> freezeFrameMessage,
        IActorRef busParameterListerActor, CompositionProgress compositionProgress
        , CancellationTokenSource cancellationTokenSource)
    {
        Receive<BusListParametersProgressMessage>(message =>
        {
            // The slot is keyed by Sender, which matches the child registered in ReadFreezeFrames.
            compositionProgress.UpdateProgress(Sender, message.Progress);

            if (message.Value?.Parameter is { } parameter)
            {
                var doid = parameter.Id as Doid;
                // Each value carries its own node id, read as a MID, so results are stored per
                // control unit under the parameter's Doid code; ids that are not Doid are not stored.
                if (doid != null)
                foreach (var parameterValue in message.Value.Parameter?.ParameterValues!)
                {
                    freezeFrameService.UpdateParameterResult((IMid)parameterValue.NodeId, doid!.Code,
                        message.Value.Parameter);
                }
            }

            // Relayed for every progress message, including those that carry no parameter value.
            freezeFrameMessage.ReplyTo.Tell(new J1587BusReadFreezeFrameProgressMessage(compositionProgress));
        });

        Receive<BusListParametersCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            // The actor stays in ReadingParameters after finalizing, so a later read request gets
            // InvalidStateMessage.
            FinalizeActor(freezeFrameMessage, compositionProgress);
        });

        Receive<ErroredMessage>(message =>
        {
            // Cancels, stops the child with PoisonPill and then reports the child's exception to
            // the parent.
            cancellationTokenSource?.Cancel();
            busParameterListerActor.Tell(PoisonPill.Instance);

            HandleError(progress, message.Exception, mapperService, Context.Parent, Self, Context.Parent);
        });

        Receive<CancelMessage>(message =>
        {
            cancellationTokenSource?.Cancel();
            // Forward keeps the original sender, so the child answers whoever asked to cancel.
            busParameterListerActor.Forward(message);
        });

        Receive<IMessage>(message =>
        {
            // The text names Busy even though the current state is ReadingParameters.
            Sender.Tell(new InvalidStateMessage(message, nameof(ReadingParameters), $"{nameof(Busy)}, no other action can be performed now. {message.GetType().Name}"));
        });
    }

    private void FinalizeActor(J1587BusReadFreezeFrameMessage<IJ1587Node, IMid> freezeFrameMessage,
        CompositionProgress compositionProgress)
    {
        try
        {
            // Faults on MIDs 128, 128 and 130 form two groups, so the service is called once for
            // each node. First throws if no node actor has a matching id, and the catch below
            // handles that.
            var faultsPerNode = freezeFrameMessage.FaultList.GroupBy(fault => fault.NodeId)
                .ToDictionary(group => group.Key, group => group.ToList());

            foreach (var groupedFaultItem in faultsPerNode)
            {
                var (key, _) = freezeFrameMessage.NodeActors.First(n =>
                    n.Key.Id.Equals(groupedFaultItem.Key));

                freezeFrameService.SetFreezeFramesIntoFaultList(freezeFrameMessage.FaultList, key);
            }

            // The faults go out in a progress message before the completed message, so the
            // requester already holds them when completion arrives.
            freezeFrameMessage.ReplyTo.Tell(new J1587BusReadFreezeFrameProgressMessage(compositionProgress, freezeFrameMessage.FaultList));
            progress.MarkAsCompleted();

            var message = new J1587BusReadFreezeFrameCompletedMessage(compositionProgress);

            freezeFrameMessage.ReplyTo.Tell(message, Self);

            // The parent gets its own copy only when it is not already the requester, which avoids
            // sending it a duplicate.
            if (!Context.Parent.Equals(freezeFrameMessage.ReplyTo))
            {
                Context.Parent.Tell(message, Self);
            }
        }
        catch (Exception ex)
        {
            logService.Error($"Errored: {ex.CreateReport()}");
            HandleError(progress, ex, mapperService, Context.Parent, Self, Context.Parent);            
        }
    }
}
