using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorConnection;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Actors.Bus.WriteNode;

/// <summary>
/// Programs a single J1587 node through the wrapper's Tea2 software download. Monitoring of the
/// connection is paused while the download runs.
/// </summary>
internal class J1587BusNodeWriterActor : BusNodeWriterActorBase
{
    /// <summary>
    /// A CancellationTokenSource cannot be reset, so once it is cancelled, by CancelMessage or by
    /// PostStop, its token stays cancelled for the rest of this actor's life.
    /// </summary>
    private readonly CancellationTokenSource cancellationTokenSource = new();
    private IDisposable disposable;

    /// <inheritdoc />
    public J1587BusNodeWriterActor(IApciPlusService apciPlusService,
        IMapperService mapperService, ILogService logService, ISerializer serializer,
        IDataSourceFactory dataSourceFactory, IFidoService fidoService)
        : base(apciPlusService, mapperService, logService, serializer, dataSourceFactory, fidoService)
    {
    }

    /// <inheritdoc />
    protected override void Idle()
    {
        ReceiveAsync<J1587BusWriteNodeMessage>(WriteNode);
    }

    /// <inheritdoc />
    protected override void PostStop()
    {
        // Cancellation is signalled before the subscription is disposed, so the running download
        // sees the token before its callbacks are detached.
        cancellationTokenSource.Cancel();
        disposable?.Dispose();

        base.PostStop();
    }

    private void Busy()
    {
        // Registered before the IMessage handler because Akka tries handlers in registration
        // order. While busy, cancellation is the only request acted on; any other IMessage gets an
        // InvalidStateMessage reply.
        Receive<CancelMessage>(message => { cancellationTokenSource.Cancel(); });
        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message, "Busy",
                "Busy, no other action can be performed now. " + message.GetType().Name));
        });
    }

    private async Task WriteNode(J1587BusWriteNodeMessage message)
    {
        // Self and Parent are captured into locals because the observable callbacks below run
        // outside this actor's message handling, where Context is not available.
        var replyTo = message.ReplyTo;
        var self = Context.Self;
        var parent = Context.Parent;
        var singleProgress = new SingleProgress();
        ExceptionBase softwareDownloadException = null;

        // Monitoring is paused before any work starts. Every exit path (onError, completion and
        // the catch below) sends the matching resume message.
        parent.Tell(new BusPauseMonitorConnectionMessage(self));
        try
        {
            var programmingPackage = (IJ1587NodeProgrammingPackage)message.WriteNodeInput.NodeProgrammingPackage;
            // The package's bytes are the file of its first content reference in FidoStorage.
            var softwarePackage = (Tea2SoftwarePackage)MapperService.Map<ITea2SoftwarePackage>(programmingPackage);
            // Single throws unless exactly one stream comes back. That exception lands in the
            // catch, which resumes monitoring and reports the error.
            using (var stream = GetStreamReferences([programmingPackage.ContentReferenceList[0]]).Values.Single())
            using (var bytes = new System.IO.MemoryStream())
            {
                stream.CopyTo(bytes);
                softwarePackage.Data = bytes.ToArray();
            }

            var request = new Tea2SoftwareDownloadRequest
            {
                Connection = message.Connection,
                DataSource = DataSourceFactory.CreateDataSource(message.ConnectionInformation, message.ProductInformation),
                SoftwarePackage = softwarePackage,
                Fingerprint = MapperService.Map<ITea2Fingerprint>(message.PartnerId),
                ForceLowSpeedProgramming = programmingPackage.ForceLowSpeedProgramming ?? false,
                PatchableParameters = programmingPackage.PatchableParameters?
                    .SelectMany(input => input.ParameterFilters)
                    .Select(parameterFilter => MapperService.Map<ITea2Parameter>(parameterFilter))
                    .ToList()
            };

            var observable = await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);

            // The behaviour switches only after HandleAsync has returned an observable. A failure
            // before this point leaves the actor in Idle.
            Become(Busy);
            // Sent before any download event, so the requester gets an initial progress message
            // with an empty result.
            replyTo.Tell(new BusWriteNodeProgressMessage(singleProgress, new J1587WriteNodeResult()), self);
            disposable = observable.Subscribe(onNext =>
                {
                    // A failure while handling one event is reported as an error progress message
                    // but does not end the subscription; later events are still handled.
                    try
                    {
                        LogService.Info($"Progress: {onNext.Progress}%.");
                        singleProgress.UpdateProgress(onNext.Progress);
                        var result = MapperService.Map<IJ1587WriteNodeResult>(onNext);
                        // The last error reported by the download turns its completion into an error.
                        if (result.Error is not null)
                        {
                            // Only the latest non-null error is kept. A later event without an
                            // error does not clear it.
                            softwareDownloadException = result.Error;
                        }

                        replyTo.Tell(new BusWriteNodeProgressMessage(singleProgress, result), self);
                    }
                    catch (Exception e)
                    {
                        LogService.Error($"Errored: {e.CreateReport()}");
                        var result = new J1587WriteNodeResult
                        {
                            Progress = singleProgress.Value,
                            Error = MapperService.Map<ExceptionBase>(e)
                        };
                        replyTo.Tell(new BusWriteNodeProgressMessage(singleProgress, result), self);
                    }
                },
                onError =>
                {
                    LogService.Error($"Errored: {onError.CreateReport()}");
                    parent.Tell(new BusResumeMonitorConnectionMessage(self));
                    HandleError(singleProgress, onError, MapperService, replyTo, self, parent);
                    disposable?.Dispose();
                },
                () =>
                {
                    LogService.Info("Completed.");
                    parent.Tell(new BusResumeMonitorConnectionMessage(self));
                    singleProgress.MarkAsCompleted();
                    if (softwareDownloadException is not null)
                    {
                        HandleError(singleProgress, softwareDownloadException, replyTo, self, parent);
                    }
                    else
                    {
                        var completedMessage = new BusWriteNodeCompletedMessage(singleProgress);
                        replyTo.Tell(completedMessage, self);
                        // The parent also receives the completion unless it is the reply target,
                        // so that it never gets the same message twice.
                        if (!parent.Equals(replyTo))
                            parent.Tell(completedMessage, self);
                    }

                    disposable?.Dispose();
                });
        }
        catch (Exception e)
        {
            LogService.Error($"Errored: {e.CreateReport()}");
            parent.Tell(new BusResumeMonitorConnectionMessage(self));
            HandleError(singleProgress, e, MapperService, replyTo, self, parent);
            // This is still null if the failure happened before Subscribe; the null check covers
            // that case.
            disposable?.Dispose();
        }
    }
}
