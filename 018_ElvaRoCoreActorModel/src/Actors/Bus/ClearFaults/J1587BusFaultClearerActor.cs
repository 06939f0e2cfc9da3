/*
 * Clears J1587 faults on a bus by turning one clear-faults message into one or more Tea2
 * fault-clearing requests sent through the APCI Plus service. The Idle handler resets the shared
 * progress and error list. It then runs one request per J1587 fault identifier in order, or a
 * single request with no fault id when there are none. Each request's observable is subscribed,
 * and the handler blocks until that observable completes or fails, turning each response into a
 * progress update for the reply target. After all requests, one completed or errored message goes
 * to the reply target and, if it is a different actor, to the parent.
 */
using ArchitectureAggregate = ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ProductAggregate = ElvaRo.Core.ValueObjects.ProductAggregate;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;
using System.Reactive.Linq;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ClearFaults;

internal class J1587BusFaultClearerActor : ProdComActorBase
{
    private readonly ILogService logService;
    private readonly IDataSourceFactory dataSourceFactory;

    // Following is just used to distribute progress and exceptions in one place and for all subjects why request.
    private SingleProgress progress = new();
    /// <summary>
    /// Collects the errors of every request; this list and the progress above are actor fields and
    /// are reset at the start of each message.
    /// </summary>
    private readonly List<ExceptionBase> exceptions = new();

    public J1587BusFaultClearerActor(
        IApciPlusService apciPlusService,
        IMapperService mapperService,
        ILogService logService,
        IDataSourceFactory dataSourceFactory)
    {
        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);
        ArgumentNullException.ThrowIfNull(dataSourceFactory);

        this.ApciPlusService = apciPlusService;
        this.MapperService = mapperService;
        this.logService = logService;
        this.dataSourceFactory = dataSourceFactory;

        // Idle is the only behavior registered, so the actor keeps accepting clear-faults messages
        // after each one is finished.
        Become(Idle);
    }

    protected IApciPlusService ApciPlusService { get; private set; }

    protected IMapperService MapperService { get; private set; }

    private void Idle()
    {
        // Only messages closed over these exact J1587 node, MID, connection-information and
        // connection types reach this handler.
        ReceiveAsync<BusClearFaultsMessageBase<IJ1587Node, IMid, ArchitectureAggregate.IJ1587ConnectionInformation, IConnection>>(async message =>
        {
            exceptions.Clear();
            progress = new SingleProgress();

            if (this.HasJ1587FaultIdentifiers(message.FaultIdentifiers))
            {
                var j1587FaultIdentifiers = message.FaultIdentifiers.OfType<J1587FaultIdentifier>().ToList();
                // Every request divides its reported progress by this count, which stays fixed for
                // the whole loop.
                int remainingRequestCount = j1587FaultIdentifiers.Count;

                // Clear each request individually
                foreach (var faultIdentifier in j1587FaultIdentifiers)
                {
                    // Requests are awaited one at a time, and each call blocks until its
                    // observable ends, so they never overlap.
                    await ClearFaults(message, remainingRequestCount, faultIdentifier);
                }
            }
            else
            {
                await ClearFaults(message);
            }

            if (exceptions.Count == 0)
            {
                MarkAsCompleted(message.ReplyTo);
                return;
            }

            // Only the first recorded error is reported, even when several requests failed.
            MarkAsErrored(message.ReplyTo, exceptions.First());
        });
    }

    private void MarkAsCompleted(IActorRef replyTo)
    {
        progress.MarkAsCompleted();

        var completedMessage = new BusClearFaultsCompletedMessage(progress);
        replyTo.Tell(completedMessage, Self);
        // The second message is skipped when the parent is itself the reply target, so it receives
        // only one copy.
        if (!Parent.Equals(replyTo))
        {
            Parent.Tell(completedMessage, Self);
        }
    }

    private void MarkAsErrored(IActorRef replyTo, ExceptionBase exception)
    {
        progress.MarkAsErrored();

        var erroredMessage = new ErroredMessage(exception, progress);
        replyTo.Tell(erroredMessage, Self);
        if (!Parent.Equals(replyTo))
        {
            Parent.Tell(erroredMessage, Self);
        }
    }

    private async Task ClearFaults(BusClearFaultsMessageBase<IJ1587Node, IMid, ArchitectureAggregate.IJ1587ConnectionInformation, IConnection> message, int remainingRequestCount = 1, J1587FaultIdentifier? faultIdentifier = null)
    {
        var replyTo = message.ReplyTo;
        // Self is captured here because the observable callbacks may run outside the actor's
        // message context, where Context is not available.
        var self = Context.Self;
        IDisposable? requestDisposable = null; // Do not dispose synchronously as subscription wouldn't be finished then
        var autoResetEvent = new AutoResetEvent(false);

        try
        {
            var cancellationTokenSource = new CancellationTokenSource();
            var observable = await CreateFaultClearRequestObservable(message.Connection, message.ConnectionInformation, message.ProductInformation, message.Nodes, cancellationTokenSource, faultIdentifier);

            // An initial progress message goes out before subscribing and carries the progress
            // reached so far.
            var result = new ClearFaultResult { Progress = progress.Value };
            replyTo.Tell(new BusClearFaultsProgressMessage(progress, result), self);

            // This snapshot is taken before subscribing, and every response in this request is
            // added to the same starting value.
            uint currentProgress = progress.Value;
            requestDisposable = observable.Subscribe(
                onNext: onNext =>
                {
                    try
                    {
                        var result = MapperService.Map<IClearFaultResult>(onNext);
                        if (result.Error != null)
                        {
                            exceptions.Add(result.Error);
                        }

                        // For example, currentProgress 0, response progress 50 and two fault
                        // identifiers give floor((0 + 50) / 2) = 25.
                        uint calculatedProgress = (uint)Math.Floor(((decimal)currentProgress + onNext.Progress) / remainingRequestCount);

                        this.logService.Info($"Progress: {onNext.Progress}");
                        progress.UpdateProgress(calculatedProgress);

                        var progressResult = new ClearFaultResult { Progress = progress.Value };
                        replyTo.Tell(new BusClearFaultsProgressMessage(progress, progressResult), self);
                    }
                    catch (Exception ex)
                    {
                        this.logService.Error($"Errored: {ex.CreateReport()}");

                        // A failure while handling one response is sent as a progress result and
                        // is not added to the error list, so on its own it does not make the run
                        // end as errored.
                        var result = MapperService.Map<ClearFaultResult>(ex);
                        replyTo.Tell(new BusClearFaultsProgressMessage(progress, result), self);
                    }
                },
                onError: onError =>
                {
                    this.logService.Error($"Errored: {onError.CreateReport()}");
                    // Recorded only; the message handler reports it once every request has finished.
                    exceptions.Add(this.MapperService.Map<ExceptionBase>(onError));

                    // The null-conditional covers a callback that fires before Subscribe has
                    // returned the handle.
                    requestDisposable?.Dispose();
                    autoResetEvent.Set();
                },
                onCompleted: () =>
                {
                    this.logService.Info("Completed.");

                    requestDisposable?.Dispose();
                    autoResetEvent.Set();
                });
        }
        catch (Exception? exception)
        {
            // Failures while building or starting the request are recorded the same way as stream
            // errors, and they release the wait below so the loop can move on.
            exceptions.Add(this.MapperService.Map<ExceptionBase>(exception));
            requestDisposable?.Dispose();
            autoResetEvent.Set();
        }

        // Blocks the actor's thread until onError, onCompleted or the catch block sets the event.
        autoResetEvent.WaitOne();
    }

    private async Task<IObservable<ITea2FaultClearingResponse>> CreateFaultClearRequestObservable(
        IConnection connection,
        ArchitectureAggregate.IConnectionInformation connectionInformation,
        ProductAggregate.IProductInformation productInformation,
        IReadOnlyList<IJ1587Node> nodes,
        CancellationTokenSource cancellationTokenSource,
        J1587FaultIdentifier? faultIdentifier = null)
    {
        var request =
            new Tea2FaultClearingRequest()
            {
                Connection = connection,
                Nodes = MapperService.Map<IReadOnlyList<ITea2Node>>(nodes),
                DataSource = this.dataSourceFactory.CreateDataSource(connectionInformation, productInformation)
            };

        // Without an identifier, the request is sent with no FaultId set.
        if (faultIdentifier != null)
        {
            request.FaultId = this.MapperService.Map<IFaultId>(faultIdentifier);
        }

        return await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);
    }

    private bool HasJ1587FaultIdentifiers(IEnumerable<Core.ValueObjects.FaultAggregate.IFaultIdentifier> faultIdentifiers)
    {
        // Returns true only when the collection passes IsNullOrEmpty and so does its
        // J1587FaultIdentifier subset, so a list holding only other fault kinds leads to the
        // single request with no fault id.
        return !faultIdentifiers.IsNullOrEmpty() && !faultIdentifiers.OfType<J1587FaultIdentifier>().IsNullOrEmpty();
    }
}
