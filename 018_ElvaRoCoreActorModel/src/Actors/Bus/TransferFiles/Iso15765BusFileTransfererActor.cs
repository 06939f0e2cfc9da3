/*
 * Transfers a set of files to a node over ISO 15765 with DoIP: it builds a Tea2Plus file transfer
 * request and turns the observable progress of that transfer into actor messages. The actor starts
 * in Idle, where a transfer message is checked, mapped to a request and passed to the APCI plus
 * service. Once the response stream is returned, the actor switches to Busy, which accepts only
 * cancellation and rejects any other IMessage. One SingleProgress object and one list of per-file
 * errors are shared by all stream callbacks. Progress goes to the message's ReplyTo, while
 * completion and failure reports also go to the parent.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.FileTransfer.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.TransferFiles;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.FileAggregate;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.Core.ActorModel.Actors.Bus.TransferFiles;

internal class Iso15765BusFileTransfererActor : ProdComActorBase {
    private readonly IApciPlusService apciPlusService;
    private readonly IMapperService mapperService;
    private readonly IDataSourceFactory dataSourceFactory;
    private readonly IFidoService fidoService;
    private readonly ILogService logService;

    public Iso15765BusFileTransfererActor([DisallowNull] IApciPlusService apciPlusService, [DisallowNull] IMapperService mapperService, [DisallowNull] IDataSourceFactory dataSourceFactory, [DisallowNull] IFidoService fidoService, [DisallowNull] ILogService logService) {
        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(dataSourceFactory);
        ArgumentNullException.ThrowIfNull(fidoService);
        ArgumentNullException.ThrowIfNull(logService);

        this.apciPlusService = apciPlusService;
        this.mapperService = mapperService;
        this.dataSourceFactory = dataSourceFactory;
        this.fidoService = fidoService;
        this.logService = logService;
        // Idle is the starting behavior, and transfer messages are handled only there.
        this.Become(Idle);
    }

    private void Idle() {
        ReceiveAsync<Iso15765BusTransferFilesMessage>(async message => {
            var replyTo = message.ReplyTo; //We use a specific replyTo here, because we need to send two messages. One to replyTo and one to the parent
            // Self and the parent are copied into locals because the stream callbacks run later,
            // possibly after this handler has returned, when the actor context is no longer
            // reachable from them.
            var self = Self;
            var parent = Context.Parent;
            IDisposable? disposable = null;
            var progress = new SingleProgress();
            try {
                // An initial progress report is sent before any check, so the caller receives a
                // progress message even when the request fails right after.
                replyTo.Tell(new BusTransferFilesProgressMessage(progress), self);

                // Adapters without DoIP are rejected up front, since the request built below
                // always sets UseDoip.
                if (!message.ConnectionInformation.IsDoipSupported) {
                    throw new DoipNotSupportedInAdapterException(message.ConnectionInformation.Name);
                }

                // This token source is handed to Busy so that a later CancelMessage can cancel the
                // running transfer.
                var cancellationToken = new System.Threading.CancellationTokenSource();

                var node = mapperService.Map<ITea2PlusNode>(message.Node);

                var request = CreateTea2PlusFileTransferRequest(message.Path, node, message.FileInformationList, message.Connection);

                var response = await apciPlusService.HandleAsync(request, cancellationToken.Token);

                // Per-file errors gathered across all onNext calls. They do not end the stream and
                // are reported only in onCompleted.
                List<FileItemTransferException> errors = [];
                // Busy is entered only after HandleAsync has returned, so failures before this
                // point reach the outer catch while the actor is still in Idle.
                Become(() => Busy(cancellationToken));
                disposable = response.Subscribe(
                    onNext: onNext => {
                        try {
                            logService.Info($"Progress {onNext.Progress}");
                            progress.UpdateProgress(onNext.Progress);

                            // Results without an Error are skipped. Each failing result keeps its
                            // tester and server paths, which are null when its entity is missing.
                            if (!onNext.Results.IsNullOrEmpty()) {
                                var transformedErrors = onNext.Results
                                    .Where(r => r?.Error is not null)
                                    .Select(r => new FileItemTransferException(r.FileTransferEntity?.TesterFilePath, r.FileTransferEntity?.ServerFilePath, r.Error!))
                                    .ToList();
                                errors.AddRange(transformedErrors);
                            }

                            replyTo.Tell(new BusTransferFilesProgressMessage(progress), self);
                        } catch (Exception e) {
                            logService.Error("Error " + e.Message);
                            var exception = mapperService.Map<ProdComException>(e);
                            replyTo.Tell(new BusTransferFilesProgressMessage(progress, exception), self);
                        }

                    },
                    onError: onError => {
                        logService.Info($"Errored: {onError.CreateReport()}");
                        // Stream errors use the HandleError overload that also takes the progress
                        // object.
                        HandleError(progress, onError, mapperService, replyTo, self, parent);
                        disposable?.Dispose();
                    },
                    onCompleted: () => {
                        // The transfer counts as completed only when no file reported an error.
                        // Otherwise all collected file errors are wrapped into one
                        // FileTransferException for the node and reported as a failure.
                        if (errors.IsNullOrEmpty()) {
                            logService.Info("Completed.");
                            progress.MarkAsCompleted();
                            var message = new BusTransferFilesCompletedMessage(progress);
                            replyTo.Tell(message, self);
                            parent.Tell(message, self);
                        } else {
                            var exception = new FileTransferException(message.Node, errors);
                            logService.Info($"Errored: {exception.CreateReport()}");
                            HandleError(progress, exception, mapperService, replyTo, self, parent);
                        }

                        disposable?.Dispose();
                    });
            } catch (Exception e) {
                logService.Info($"Errored: {e.CreateReport()}");
                HandleError(e, mapperService, replyTo, self, parent);
                disposable?.Dispose();
            }
        });
    }

    private Tea2PlusFileTransferRequest CreateTea2PlusFileTransferRequest(string path, ITea2PlusNode node,
        IReadOnlyList<IFileInformation> fileInformationList, IConnection connection) {
        return new Tea2PlusFileTransferRequest {
            Connection = connection,
            AbortOnFileError = true,
            Node = node,
            Specification = CreateFileTransferSpecification(path, fileInformationList),
            Control = new FileTransferControl {
                UseDoip = true,
                TcpIpForDoip = null!
            }
        };
    }
    /// <summary>
    /// Returns null when the path is blank or no files are listed, which leaves the request without
    /// a specification. Each file becomes one entry: its tester path is the full name from
    /// fidoService, and its server path is the trimmed path plus the destination name, falling back
    /// to the file identifier. For example, path "/data/" and a file with identifier "abc" and no
    /// destination name give the server path "/data/abc".
    /// </summary>
    private IFileTransferSpecification? CreateFileTransferSpecification(string path, IReadOnlyList<IFileInformation> fileInformationList) {
        if (string.IsNullOrWhiteSpace(path)) {
            return null;
        }

        if (fileInformationList.IsNullOrEmpty()) {
            return null;
        }

        // Trailing slashes are removed so that joining with "/" below yields one separator, e.g.
        // "/data//" becomes "/data".
        path = path.TrimEnd('/');

        var files = fileInformationList //
            .Select(fi => (fi, file: fidoService.GetFileInfo(fi.FileIdentifier)))
            .Select(a => (a, destName: string.IsNullOrWhiteSpace(a.fi.DestinationName) ? a.fi.FileIdentifier : a.fi.DestinationName))
            .Select(a => (a, dest: path + "/" + a.destName))
            .Select(a => new FileTransferEntity {
                TesterFilePath = a.a.a.file.FullName,
                ServerFilePath = a.dest
            })
            .ToList();

        return new FileTransferSpecification {
            Files = files
        };
    }

    /// <summary>
    /// The CancelMessage handler is registered first, so it is tried before the IMessage catch-all.
    /// That catch-all answers the sender with an InvalidStateMessage.
    /// </summary>
    private void Busy(CancellationTokenSource cancellationTokenSource) {
        Receive<CancelMessage>(message => {
            cancellationTokenSource.Cancel();
        });
        Receive<IMessage>(message => {
            Sender.Tell(new InvalidStateMessage(message, "Busy", "Busy, no other action can be performed now. " + message.GetType().Name));
        });
    }
}
