using System;
using System.Linq;
using System.Threading.Tasks;
using Akka.Actor;
using AutoMapper;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProdComAggregate;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.MonitorParameters;

internal partial class SovdBusParameterMonitorChildActor : ProdComActorBase
{
    #region Fields ...

    /// <summary>
    /// Assigned only in the constructor; used when turning a failure into an error reply.
    /// </summary>
    private IMapperService mapperService;
    private readonly ISovdService sovdService;
    private readonly ILogService logService;

    #endregion

    #region Initialization -

    /// <summary>
    /// Dependencies arrive through constructor injection when the actor is created.
    /// </summary>
    public SovdBusParameterMonitorChildActor(
        ISovdService sovdService,
        ILogService logService,
        IMapperService mapperService)
    {
        this.mapperService = mapperService;
        this.sovdService = sovdService;
        this.logService = logService;
    }

    #endregion

    #region Akka Hooks ...

    // Starting point (first method to call):
    // - Switches to 'Idle'.
    protected override void PreStart() => Become(() => Idle());

    #endregion

    #region States ...

    /// <summary>
    /// The default state: when receiving messages of the types:
    /// - 'SovdBusMonitorParameterChildMessage': monitors the requested parameters.
    /// </summary>
    private void Idle()
    {
        // Async receive keeps this message in progress until every parameter watch has finished,
        // so the next request waits.
        ReceiveAsync<SovdBusMonitorParameterChildMessage>(HandleMonitorParametersAsync);
    }

    #endregion

    #region Event Handlers ...


    /// <summary>
    /// Sends two progress messages and one completion message to the requester. The first shares
    /// the progress object before any work starts, and the second carries it once marked complete.
    /// </summary>
    private async Task HandleMonitorParametersAsync(SovdBusMonitorParameterChildMessage message)
    {
        // One progress object is shared by every per-parameter watch and by the caller.
        var singleProgress = new SingleProgress();
        try
        {
            // immediately return singleProgress in the progress message, so it can be shared between this and caller actor
            message.ReplyTo.Tell(new BusMonitorParametersProgressMessage(singleProgress));

            // Get all ListParamInput, everything has value and what needs to be monitored 
            var listParameterInputs = message.ListParameterInputs
                .Where(input => input.NodeId != null)
                .Select(input => new
                {
                    input,
                    nodeIdStr = input.NodeId!.ToString()!
                })
                .SelectMany(a =>
                    a.input.ParameterFilters
                        .OfType<IParameterIdFilter>()
                        .Select(filter => new { a.input, a.nodeIdStr, filter }))
                .Where(a => a.filter.ParameterId is IDoid d && !string.IsNullOrWhiteSpace(d.Code))
                .Select(a => new
                {
                    NodeId = a.nodeIdStr,
                    ParameterId = ((IDoid)a.filter.ParameterId).Code
                })
                .DistinctBy(x => (x.NodeId, x.ParameterId))
                .ToList();

            // Then loop trough them and SubscribeParametersCyclic
            if (!listParameterInputs.IsNullOrEmpty())
                await Task.WhenAll(listParameterInputs
               .Select(ps => MonitorSingleParameterAsync(
                   message, ps.NodeId, ps.ParameterId, singleProgress))
               .ToList());

            // Reached after all watches finish, including when the request held no usable node or
            // parameter, so an empty request still completes.
            singleProgress.MarkAsCompleted();

            // return the completed singleProgress in the progress message to the caller actor
            message.ReplyTo.Tell(new BusMonitorParametersProgressMessage(singleProgress));

            // The same completion instance goes to the requester and to the parent. The parent
            // gets it only when it is not the requester, so it never arrives twice.
            var replyMessage = new BusMonitorParametersCompletedMessage(singleProgress);
            message.ReplyTo.Tell(replyMessage);
            if (!Context.Parent.Equals(message.ReplyTo))
                Context.Parent.Tell(replyMessage);
        }
        catch (Exception exception)
        {
            // Any failure, in filtering, a watch or a reply, ends in this single error path, and
            // no completion message is sent.
            HandleError(exception, mapperService, message.ReplyTo, Self, Context.Parent);
        }
    }

    #endregion
}
