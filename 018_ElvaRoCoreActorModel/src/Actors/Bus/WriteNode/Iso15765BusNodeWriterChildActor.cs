/*
 * Programs one ISO 15765 node: while idle the actor accepts a write-node message, builds a
 * software download request from the message's programming package, node list, product information
 * and a data source, and passes it to the APCI+ service, which returns an observable of download
 * responses. After subscribing, the actor switches to a busy state in which a cancel message
 * triggers the shared token and other IMessage types get an invalid-state reply. Each response
 * updates one shared progress object and is forwarded to the requester. Errors found in download
 * results are held until the stream completes and are then reported in place of a completed
 * message. The token source and subscription are released when the actor stops.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akka.Actor;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Actors.Bus.WriteNode;

/// <summary>
/// Actor dedicated to programming a single ISO 15765 node
/// </summary>
internal class Iso15765BusNodeWriterChildActor : BusNodeWriterActorBase
{
    #region c`tor

    /// <inheritdoc />
    public Iso15765BusNodeWriterChildActor(IApciPlusService apciPlusService,
        IMapperService mapperService, ILogService logService, ISerializer serializer,
        IDataSourceFactory dataSourceFactory, IFidoService fidoService)
        : base(apciPlusService, mapperService, logService, serializer, dataSourceFactory, fidoService)
    {
        // One token source serves every write request this actor handles; it is triggered by a
        // CancelMessage while busy or in PostStop, and a cancelled source stays cancelled.
        cancellationTokenSource = new CancellationTokenSource();
        // The actor starts idle, so the first message it can act on is a write-node message.
        Become(Idle);
    }

    #endregion c`tor

    #region Fields

    /// <summary>
    /// Its token is handed to the APCI+ request in CreateSoftwareDownloadRequestObservable, so
    /// cancelling it is how a running download is stopped.
    /// </summary>
    private readonly CancellationTokenSource cancellationTokenSource;
    /// <summary>
    /// Subscription to the download observable; it is disposed on stream error, on completion, on a
    /// failed start and in PostStop.
    /// </summary>
    private IDisposable disposable;

    #endregion Fields

    #region Methods

    #region Actor Messages

    /// <inheritdoc />
    protected override void Idle()
    {
        // ReceiveAsync holds the mailbox until WriteNode's task finishes, and that task finishes
        // right after subscribing, so the Busy behaviour is in place before the next message is
        // taken.
        ReceiveAsync<Iso15765BusWriteNodeMessage>(WriteNode);
    }

    /// <inheritdoc />
    protected override void PostStop()
    {
        // Cancel before disposing so an in-flight download sees the token, then drop the
        // subscription so callbacks stop sending messages for a stopped actor.
        cancellationTokenSource.Cancel();
        disposable?.Dispose();

        base.PostStop();
    }

    /// <summary>
    /// The parameter shadows the field; WriteNode passes that same field in.
    /// </summary>
    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        // The CancelMessage handler is registered before the IMessage catch-all; Akka tries
        // handlers in registration order, so a cancel is not answered as an invalid-state message.
        Receive<CancelMessage>(message => { cancellationTokenSource?.Cancel(); });
        Receive<IMessage>(message =>
        {
            // A second write request during a download, for example, is answered with a message
            // ending in "Iso15765BusWriteNodeMessage".
            Sender.Tell(new InvalidStateMessage(message, "Busy",
                "Busy, no other action can be performed now. " + message.GetType().Name));
        });
    }

    /// <summary>
    /// Initiates the programming of a node
    /// </summary>
    private async Task WriteNode(Iso15765BusWriteNodeMessage message)
    {
        var replyTo = message.ReplyTo;
        // Self and Parent are captured here because the observable callbacks run outside the
        // actor's message processing, where Context must not be used.
        var self = Context.Self;
        var parent = Context.Parent;
        // Shared by all callbacks: each response sets its percentage and completion marks it done.
        var singleProgress = new SingleProgress();
        // Each response carrying download results overwrites this, possibly back to null, so only
        // the value held at completion decides between error and completed.
        ExceptionBase softwareDownloadResultException = null;

        try
        {
            // If building the request throws, for example when the node is not found, control goes
            // to the catch below and the actor stays idle.
            var observable =
                await CreateSoftwareDownloadRequestObservable(message, cancellationTokenSource);

            // Busy is entered only once the observable exists.
            Become(() => Busy(cancellationTokenSource));
            // An initial progress message with an empty result is sent before any response
            // arrives.
            replyTo.Tell(new BusWriteNodeProgressMessage(singleProgress, new Iso15765WriteNodeResult()), self);
            disposable = observable.Subscribe(onNext =>
                {
                    try
                    {
                        if (onNext.NodeProgress is not null)
                            _ = onNext.NodeProgress.Where(np => np?.Details is not null)
                                .Select(np => np.Details.Step).LastOrDefault();

                        LogService.Info($"Progress: {onNext.Progress}%. currentProgress");
                        singleProgress.UpdateProgress(onNext.Progress);
                        var result = MapperService.Map<IIso15765WriteNodeResult>(onNext);
                        if (onNext.SoftwareDownloadResults is not null)
                        {
                            // MSW post-programming exceptions are ignored here while PBL
                            // post-programming exceptions still count as failures.
                            softwareDownloadResultException =
                                GetProgrammingResultExceptionIfPresent(onNext.SoftwareDownloadResults,
                                    ignoreMswPostProgrammingException: true);
                            // The result is rebuilt keeping only progress, error and the pre- and
                            // post-programming parts of the mapped programming result.
                            result = new Iso15765WriteNodeResult
                            {
                                Progress = result.Progress,
                                Error = result.Error,
                                ProgrammingResult = new ProgrammingResult
                                {
                                    PostProgrammingResult = result?.ProgrammingResult?.PostProgrammingResult,
                                    PreProgrammingResult = result?.ProgrammingResult?.PreProgrammingResult
                                }
                            };
                        }

                        // An error without download results is only logged here; it still reaches
                        // the requester with the progress message below.
                        if (onNext.SoftwareDownloadResults is null && result.Error is not null)
                        {
                            //hier wird vmtl. nicht nur ein Programmierungsfehler drinstehen
                            LogService.Error("Error possibly not related to programming happened:" +
                                             result.Error.CreateReport());
                        }

                        replyTo.Tell(new BusWriteNodeProgressMessage(singleProgress, result), self);
                    }
                    catch (Exception e)
                    {
                        // A failure while handling one response is mapped into a result and sent
                        // as progress; the subscription keeps running.
                        LogService.Error($"Errored: {e.CreateReport()}");
                        var result = MapperService.Map<IIso15765WriteNodeResult>(e);
                        replyTo.Tell(new BusWriteNodeProgressMessage(singleProgress, result), self);
                    }
                },
                onError =>
                {
                    LogService.Error($"Errored: {onError.CreateReport()}");
                    // HandleError receives both requester and parent so the failure can be
                    // reported to each.
                    HandleError(singleProgress, onError, MapperService, replyTo, self, parent);
                    disposable?.Dispose();
                },
                () =>
                {
                    LogService.Info("Completed.");
                    // Progress is marked completed before either outcome is reported.
                    singleProgress.MarkAsCompleted();
                    if (softwareDownloadResultException is not null)
                    {
                        LogService.Error("Errored: " + softwareDownloadResultException.CreateReport());
                        HandleError(singleProgress, softwareDownloadResultException, MapperService, replyTo, self,
                            parent);
                    }
                    else
                    {
                        var completedMessage = new BusWriteNodeCompletedMessage(singleProgress);
                        replyTo.Tell(completedMessage, self);
                        // Completion goes to the requester and, when the parent is a different
                        // actor, to the parent too, so a parent that is also the requester
                        // receives it once.
                        if (!parent.Equals(replyTo))
                            parent.Tell(completedMessage, self);
                    }

                    disposable?.Dispose();
                });
        }
        catch (Exception e)
        {
            // Covers failures while building the request or subscribing.
            LogService.Error($"Errored: {e.CreateReport()}");
            HandleError(singleProgress, e, MapperService, replyTo, self, parent);
            disposable?.Dispose();
        }
    }

    /// <summary>
    /// Creates the software download observable based on the given <see cref="Iso15765BusWriteNodeMessage"/>
    /// </summary>
    /// <param name="message">The <see cref="Iso15765BusWriteNodeMessage"/>.</param>
    /// <param name="cancellationTokenSource">A <see cref="CancellationTokenSource"/>.</param>
    /// <returns>The software download observable.</returns>
    /// <exception cref="NodeNotFoundInCacheException">Error Thrown if node is not in the nodes to be programmed</exception>
    private async Task<IObservable<ITea2PlusSoftwareDownloadResponse>> CreateSoftwareDownloadRequestObservable(
        Iso15765BusWriteNodeMessage message, CancellationTokenSource cancellationTokenSource)
    {
        var connection = message.ConnectionInformation;
        // The data source supplies the MHW and PBL security data looked up below.
        var dataSource = DataSourceFactory.CreateDataSource(connection, message.ProductInformation);
        // The cast throws if the package is not an ISO 15765 package; WriteNode's catch turns that
        // into an error report.
        var programmingPackage = (IIso15765NodeProgrammingPackage)message.WriteNodeInput.NodeProgrammingPackage;
        var eraseSoftware = programmingPackage.EraseSoftware;
        // The cached node is matched by name or physical address and the first match wins; null
        // entries never match, and no match throws NodeNotFoundInCacheException.
        var iso15765Node = message.AllNodes.FirstOrDefault(n => programmingPackage.Node.NodeName.Equals(n?.NodeName) ||
                                                                programmingPackage.Node.PhysicalAddress.Equals(n?.PhysicalAddress)) ??
                       throw new NodeNotFoundInCacheException(programmingPackage.Node.NodeName);

        // SecurityData is looked up for the package's node, while bootloader and PBL data use the
        // cached node. IsDoipSupported: ForceCanProgramming true gives false, false gives true,
        // and unset falls back to the cached node's IsDoipPresent.
        var request = new Tea2PlusSoftwareDownloadRequest
        {
            Connection = message.Connection,
            SoftwarePackage = MapperService.Map<ITea2PlusSoftwarePackage>(message.WriteNodeInput
                .NodeProgrammingPackage),
            Fingerprint = MapperService.Map<ITea2PlusFingerprint>(message.PartnerId),
            SecurityData = GetMhwSecurityData(programmingPackage.Node, dataSource),
            BootloaderSecurityData = GetMhwSecurityData(iso15765Node, dataSource),
            PblAuthorizationSecurityData = GetPblAuthorizationSecurityData(iso15765Node,
                message.ProductInformation, dataSource, message.WriteNodeInput.ProgrammingScriptId),
            ProgrammingBusSpeed = ProgrammingBusSpeed.DontCare,
            //isDoipSupported = true is the default case. In special cases a Node should be programmed over CAN (e.g. A-Sample nodes)
            IsDoipSupported = programmingPackage.ForceCanProgramming.HasValue
                ? !programmingPackage.ForceCanProgramming.Value
                : iso15765Node.IsDoipPresent,
            StreamReferences = GetStreamReferences(
                message.WriteNodeInput.NodeProgrammingPackage.ContentReferenceList),
            Node = MapperService.Map<ITea2PlusNode>(iso15765Node),
            EraseSoftware = eraseSoftware,
            IgnorePblProgrammingStep = programmingPackage.IgnorePblProgrammingStep
        };

        // The field's token lets PostStop or a CancelMessage cancel this call.
        return await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);
    }

    /// <summary>
    /// Gets the MHW security data for the given node.
    /// </summary>
    /// <param name="node">The <see cref="IIso15765CanNode"/>.</param>
    /// <param name="dataSource">The <see cref="IDataSource"/>.</param>
    /// <returns>The <see cref="ISecurityData"/>.</returns>
    private ISecurityData GetMhwSecurityData(IIso15765CanNode node, IDataSource dataSource)
    {
        // A missing node or data source yields null security data instead of an exception.
        if (node is null || dataSource is null)
            return null;

        // A node with bootloader part number "A" and hardware part number "B" is looked up by "A".
        var partNumber = GetHwPartnumber(node);
        if (string.IsNullOrWhiteSpace(partNumber))
            return null;

        return dataSource.GetMhwSecurityData(partNumber);
    }

    /// <summary>
    /// Gets the PBL authorization security data for the given node.
    /// </summary>
    /// <param name="node">The <see cref="IIso15765CanNode"/>.</param>
    /// <param name="productInformation">The <see cref="IProductInformation"/>.</param>
    /// <param name="dataSource">The <see cref="IDataSource"/>.</param>
    /// <param name="programmingScriptId">The programming script id from the original push request programming task list.</param>
    /// <returns>The <see cref="ISecurityData"/>.</returns>
    private ISecurityData GetPblAuthorizationSecurityData(IIso15765CanNode node,
        IProductInformation productInformation, IDataSource dataSource, string programmingScriptId)
    {
        // Unlike the MHW lookup, this one needs the bootloader part number and has no fallback to
        // the main hardware part number.
        if (node is null || productInformation is null || dataSource is null ||
            string.IsNullOrWhiteSpace(node.PrimaryBootloader?.PartNumber))
            return null;

        // Chassis id and node name are mapped into APCI+ wrapper types for the lookup together
        // with the script id.
        var chassisId = MapperService.Map<IChassisIdentification>(productInformation.ChassisId);
        var nodeName = MapperService.Map<ApciPlusWrapper.Domain.INodeName>(node.NodeName);
        return dataSource.GetPblSecurityData(node.PrimaryBootloader.PartNumber, chassisId, nodeName,
            programmingScriptId);
    }

    /// <summary>
    /// Gets the hardware part number for the given node.
    /// </summary>
    /// <param name="node">The <see cref="IIso15765CanNode"/></param>
    /// <returns>The hardware part number.</returns>
    private static string GetHwPartnumber(IIso15765CanNode node)
    {
        if (node is null)
            return null;
        // Bootloader part number is preferred, then main hardware; blank values count as absent.
        if (!string.IsNullOrWhiteSpace(node.PrimaryBootloader?.PartNumber))
            return node.PrimaryBootloader.PartNumber;
        if (!string.IsNullOrWhiteSpace(node.MainHardware?.PartNumber))
            return node.MainHardware.PartNumber;
        return null;
    }

    /// <summary>
    /// Gets the first exception found in the software download post programming results.
    /// </summary>
    /// <param name="results">The software download results.</param>
    /// <param name="ignorePblPostProgrammingException">True if PBL post programming exceptions should be ignored</param>
    /// <param name="ignoreMswPostProgrammingException">True if MSW post programming exceptions should be ignored</param>
    /// <returns>The <see cref="ExceptionBase" />.</returns>
    private ExceptionBase GetProgrammingResultExceptionIfPresent(ITea2PlusSoftwareDownloadResult results, bool ignorePblPostProgrammingException = false, bool ignoreMswPostProgrammingException = false)
    {
        // Bootloader results are checked only when present; the main results are always checked. A
        // PBL failure plus an MSW failure gives a WriteNodeException reporting 2 errors, whose
        // entries may themselves be aggregates.
        ExceptionBase outException = null;
        var exceptions = new List<ExceptionBase> { };

        var pbl = results.BootloaderResults;
        if (pbl != null && !IsProgrammingResultValid(pbl, out var pblException, ignorePblPostProgrammingException))
            exceptions.Add(pblException);

        if (!IsProgrammingResultValid(results, out var mswException, ignoreMswPostProgrammingException))
            exceptions.Add(mswException);

        if (exceptions.Any())
            outException = exceptions.Count == 1
                ? exceptions[0]
                : new WriteNodeException($"{exceptions.Count} errors during Programming.", new AggregateException(exceptions));
        return outException;
    }
    /// <summary>
    /// Determines whether the specified results is valid.
    /// </summary>
    /// <param name="results">The results.</param>
    /// <param name="outException">The out exception.</param>
    /// <param name="ignorePostProgrammingException">True if post programming exceptions should be ignored</param>
    /// <returns>
    ///   <c>true</c> if the specified results is valid; otherwise, <c>false</c>.
    /// </returns>
    private bool IsProgrammingResultValid(IProgrammingResults results, out ExceptionBase outException, bool ignorePostProgrammingException = false)
    {
        // Each node result adds at most one entry: an exception wins over the abort flag because
        // of the continue.
        outException = null;
        var exceptions = new List<ExceptionBase> { };
        foreach (var sdNodeResult in results.SoftwareDownloadNodeResults)
        {
            if (sdNodeResult.Exception is not null)
            {
                LogService.Error($"Error in NodeId: {sdNodeResult.NodeId}, Error: {sdNodeResult.Exception.Message}");
                exceptions.Add(sdNodeResult.Exception);
                continue;
            }

            if (sdNodeResult.IsAborted)
            {
                LogService.Warn($"NodeId: {sdNodeResult.NodeId}, Aborted");
                // An aborted node without an exception becomes a WriteNodeAbortedException
                // carrying its node id.
                exceptions.Add(new WriteNodeAbortedException($"{sdNodeResult.NodeId}"));
            }
        }

        // Each post-programming exception becomes its own entry unless the caller asked to ignore
        // them.
        if (!ignorePostProgrammingException)
        {
            var postProgrammingResult = results.PostProgrammingResult;
            if (postProgrammingResult is not null && !postProgrammingResult.Exceptions.IsNullOrEmpty())
            {
                LogService.Warn("Found error in PostProgrammingResult");
                foreach (var exception in postProgrammingResult.Exceptions)
                {
                    LogService.Error($"Failed in Post Programming. {exception}");
                    exceptions.Add(exception);
                }
            }
        }

        // No entries leaves null; one entry is returned as is; three entries become a
        // WriteNodeException "3 errors during Programming." wrapping an AggregateException.
        if (exceptions.Any())
            outException = exceptions.Count == 1
                ? exceptions[0]
                : new WriteNodeException($"{exceptions.Count} errors during Programming.", new AggregateException(exceptions));
        // A result is valid exactly when no exception was collected.
        return outException is null;
    }
    #endregion Actor Messages

    #endregion Methods
}
