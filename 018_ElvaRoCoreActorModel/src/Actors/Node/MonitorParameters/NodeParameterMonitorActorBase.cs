/*
 * Runs one parameter-monitoring request per actor instance. In the Idle state the actor accepts a
 * monitor request for a node, asks the subclass for an observable of progress responses, and then
 * switches to Busy, where only a cancel message is handled. Each response is logged, folded into
 * the shared progress tracker, mapped to results and forwarded to the requester as progress
 * messages. Errors and completion are reported to the requester, and completion also goes to the
 * parent when that is a different actor. Subclasses supply the response stream and correct node
 * ids on the returned parameters.
 */
using System.Diagnostics.CodeAnalysis;

using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Node.MonitorParameters;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;


namespace ElvaRo.Core.ActorModel.Actors.Node.MonitorParameters;

internal abstract class NodeParameterMonitorActorBase<TNode, TResponse> : ProdComActorBase where TNode : INode where TResponse : IProgressResponse
{
    /// <summary>
    /// A single tracker created once per actor, not per request; every subscription callback
    /// updates it and every outgoing message carries it.
    /// </summary>
    private readonly SingleProgress progress = new();

    protected NodeParameterMonitorActorBase([DisallowNull] ApciPlusWrapper.Interfaces.IApciPlusService apciPlusService, [DisallowNull] ApciPlusWrapper.Domain.IDataSourceFactory dataSourceFactory, [DisallowNull] ActorModel.Interfaces.IMapperService mapperService, [DisallowNull] ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(dataSourceFactory);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);

        ApciPlusService = apciPlusService;
        DataSourceFactory = dataSourceFactory;
        MapperService = mapperService;
        LogService = logService;
    }


    protected ApciPlusWrapper.Interfaces.IApciPlusService ApciPlusService { get; private set; }
    protected ApciPlusWrapper.Domain.IDataSourceFactory DataSourceFactory { get; private set; }
    protected ActorModel.Interfaces.IMapperService MapperService { get; private set; }
    protected ILogService LogService { get; private set; }


    protected override void PreStart()
    {
        // The first thing the actor can accept is a monitor request.
        Become(Idle);
    }

    private void Idle()
    {
        ReceiveAsync<NodeMonitorParametersMessage<TNode>>(RequestToMonitorParameter);
    }
    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        // Cancelling the linked source also cancels the token passed to the observable factory;
        // monitor requests are not matched in this state.
        Receive<CancelMessage>(message => cancellationTokenSource?.Cancel());
    }

    private async Task RequestToMonitorParameter(NodeMonitorParametersMessage<TNode> message)
    {
        // These references are captured before the await and the subscription, and the callbacks
        // use them rather than Context.
        var parent = Context.Parent;
        var replyTo = message.ReplyTo;
        var self = Context.Self;
        IDisposable? parameterMonitoringRequestDisposable = null;

        // Tells the requester at once, with empty progress, that the request was received, before
        // any data arrives.
        replyTo.Tell(new NodeMonitorParametersProgressMessage(EmptyProgress.Instance), self);

        try
        {
            // The linked token fires when either the request's own token or a later CancelMessage
            // cancels.
            var linkedSource = CancellationTokenSource.CreateLinkedTokenSource(message.CancellationToken);
            var observable = await CreateParameterMonitoringRequestObservable(message, linkedSource.Token);

            // Reached only after the observable is created; if creation throws, the catch handles
            // it and the actor stays in Idle.
            Become(() => Busy(linkedSource));

            parameterMonitoringRequestDisposable = observable.Subscribe(
                onNext: onNext => {
                    try
                    {
                        LogService.Info($"Progress: {onNext.Progress}");
                        progress.UpdateProgress(onNext.Progress);

                        var results = MapperService.Map<IReadOnlyList<IMonitorParametersResult>>(onNext);
                        var parameters = results
                            .Where(r => r.Parameter is not null)
                            .Select(r => r.Parameter!)
                            .ToList();

                        // The list is new but holds the same parameter objects as results, so any
                        // correction made here is seen by the messages built below.
                        FixNodeIdInParameters(parameters, message.Node);

                        // Also true when results is empty, since All returns true on an empty
                        // sequence; only a plain progress update is sent then.
                        if (results.All(r => r.Error is null && r.Parameter is null))
                        {
                            replyTo.Tell(new NodeMonitorParametersProgressMessage(progress), self);
                            return;
                        }

                        // Sends one message for each result that carries an error.
                        var progressMessages = results
                        .Where(r => r is not null && r.Error is not null)
                        .Select(r => new { newResult = r, updatedResult = new MonitorParametersResult() { Parameter = r.Parameter, Progress = progress.Value, Error = r.Error } })
                        .Select(a => new NodeMonitorParametersProgressMessage(progress, a.newResult))
                        .ToList();

                        // For results without an error, each parameter value holding a
                        // ProdComException becomes its own message, with that exception as the
                        // Error. For example, a parameter with three values, one of which failed,
                        // yields one message here.
                        var parameterErrorMessages = results
                        .Where(r => r is not null && r.Error is null && r.Parameter is not null)
                        .SelectMany(result => result.Parameter!.ParameterValues.ToEmptyIfNull(), (result, parameter) => new { result, parameter })
                        .Where(a => a.parameter.ProdComException is not null)
                        .Select(a => new { newResult = a.result, updatedResult = new MonitorParametersResult() { Parameter = a.result.Parameter, Progress = progress.Value, Error = a.parameter.ProdComException } })
                        .Select(a => new NodeMonitorParametersProgressMessage(progress, a.updatedResult))
                        .ToList();

                        progressMessages.AddRange(parameterErrorMessages);
                        progressMessages.ForEach(r => replyTo.Tell(r, self));

                        // Each value without an exception sends the original result once, so a
                        // parameter with three clean values sends the same result three times.
                        var errors =  results
                        .Where(r => r is not null && r.Error is null && r.Parameter is not null)
                        .SelectMany(result => result.Parameter!.ParameterValues.ToEmptyIfNull(), (result, parameter) => new { result, parameter })
                        .Where(a => a.parameter.ProdComException is null)
                        .Select(a => new { newResult = a.result, updatedResult = new MonitorParametersResult() { Parameter = a.result.Parameter, Progress = progress.Value } })
                        .Select(a => new NodeMonitorParametersProgressMessage(progress, a.newResult))
                        .ToList();

                        errors.ForEach(r => replyTo.Tell(r, self));
                       
                    }
                    catch (Exception onNextException)
                    {
                        // A failure while handling one response is mapped and sent as a result;
                        // the subscription itself stays active.
                        LogService.Warn($"Errored: {onNextException.CreateReport()}");
                        var result = MapperService.Map<IMonitorParametersResult>(onNextException);
                        replyTo.Tell(new NodeMonitorParametersProgressMessage(progress, result), self);
                    }
                },
                onError: onError =>
                {
                    LogService.Error($"Errored: {onError.CreateReport()}");
                    HandleError(progress, onError, MapperService, replyTo, self, parent);
                    // If onError fires during Subscribe, the variable is still unassigned, so the
                    // null-conditional call avoids a null dereference.
                    parameterMonitoringRequestDisposable?.Dispose();
                },
                onCompleted: () =>
                {
                    LogService.Info("Completed.");
                    progress.MarkAsCompleted();
                    var completedMessage = new NodeMonitorParametersCompletedMessage(progress);
                    replyTo.Tell(completedMessage, self);
                    // The parent is only told separately when it is not the requester, so neither
                    // one receives the completed message twice.
                    if (!parent.Equals(replyTo))
                    {
                        parent.Tell(completedMessage, self);
                    }
                    parameterMonitoringRequestDisposable?.Dispose();
                }
            );
        }
        catch (Exception ex)
        {
            LogService.Error($"Errored: {ex.CreateReport()}");
            HandleError(progress, ex, MapperService, replyTo, self, parent);
            parameterMonitoringRequestDisposable?.Dispose();
        }
    }

    /// <summary>
    /// The returned stream is subscribed to once; the token given is the linked one that a
    /// CancelMessage cancels.
    /// </summary>
    protected abstract Task<IObservable<TResponse>> CreateParameterMonitoringRequestObservable(NodeMonitorParametersMessage<TNode> message, CancellationToken cancellationToken);
    protected abstract void FixNodeIdInParameters(IReadOnlyList<IParameter> parameters, INode node);
}
