using System.Runtime.CompilerServices;

using AutoMapper;

using Dordera.ProdCom.Proto;
using Dordera.ProdCom.Types.Model.Connection;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.File;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Routine;
using Dordera.ProdCom.Types.Model.Sovd.CertificateHandler;
using Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;
using Dordera.ProdCom.Types.Services.ProductService;

using Grpc.Core;
using ElvaRo.Core.Interfaces;

namespace GrpcServer;

using ProductService = Dordera.ProdCom.Proto.ProductService;
using ProgressResponse = Dordera.ProdCom.Proto.ProgressResponse;
using IdentifyProductResponse = Dordera.ProdCom.Proto.IdentifyProductResponse;
using ListLampsResponse = Dordera.ProdCom.Proto.ListLampsResponse;
using MonitorConnectionResponse = Dordera.ProdCom.Proto.MonitorConnectionResponse;
using Types = Dordera.ProdCom.Types;

/// <summary>
/// gRPC endpoint for the product (vehicle) commands: each request is mapped into the ProdCom
/// types, handed to IProductService, and every result it streams is mapped back onto the
/// response stream. Errors go into the response's error field, not into a gRPC status.
/// </summary>
public class ProdComGrpcService : ProductService.ProductServiceBase
{
    private readonly IProductService productService;
    private readonly IMapper mapper;
    private readonly ILogService log;
    /// <summary>
    /// Serializes writes to a response stream. A gRPC stream writer allows only one pending write,
    /// and results may arrive on several threads, for example from the parallel runs of a request
    /// stream.
    /// </summary>
    private readonly object grpcStreamLock = new();

    public ProdComGrpcService(IProductService productService, IMapper mapper, ILogService log)
    {
        // Missing dependencies fail when the service is built, not on the first call.
        ArgumentNullException.ThrowIfNull(productService);
        ArgumentNullException.ThrowIfNull(mapper);
        ArgumentNullException.ThrowIfNull(log);

        this.productService = productService;
        this.mapper = mapper;
        this.log = log;
    }

    public override async Task Connect(ConnectRequest request, IServerStreamWriter<ProgressResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () =>
            {
                // Settings the client leaves out are passed as null, so the service chooses them.
                var connectionSpeeds = this.mapper.Map<IConnectionSpeed[]>(request.ConnectionSpeedList);
                // A message field is null when it is absent; an optional scalar has to be checked
                // through HasConnectionType instead.
                var connectionMode = request.ConnectionMode != null ? this.mapper.Map<IConnectionMode>(request.ConnectionMode) : null;
                var connectionType = request.HasConnectionType ? this.mapper.Map<Types.Model.Connection.ConnectionType>(request.ConnectionType) : (Types.Model.Connection.ConnectionType?)null;
                var chassisIdentifier = request.ChassisIdentifier != null ? this.mapper.Map<IChassisIdentifier>(request.ChassisIdentifier) : null;
                // The ! operators only silence nullable warnings; the nulls still reach the
                // service.
                return this.productService.Connect(this.MapHeader(request.Header), connectionSpeeds, connectionMode!, connectionType, chassisIdentifier!);
            });
    }

    public override async Task Disconnect(DisconnectRequest request, IServerStreamWriter<ProgressResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.Disconnect(this.MapHeader(request.Header)));
    }

    public override async Task MonitorConnection(MonitorConnectionRequest request, IServerStreamWriter<MonitorConnectionResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.MonitorConnection(this.MapHeader(request.Header)));
    }

    public override async Task ExecuteSessionPump(ExecuteSessionPumpRequest request, IServerStreamWriter<ProgressResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.ExecuteSessionPump(this.MapHeader(request.Header), this.mapper.Map<TimeSpan>(request.Duration)));
    }

    public override async Task IdentifyProduct(IdentifyProductRequest request, IServerStreamWriter<IdentifyProductResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.IdentifyProduct(this.MapHeader(request.Header)));
    }

    public override async Task ListNodes(ListNodesRequest request, IServerStreamWriter<ListNodesResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.ListNodes(
                this.MapHeader(request.Header),
                request.ForcePhysicalReadout,
                this.mapper.Map<INodeIdentifier[]>(request.NodeIdentifiers)));
    }

    public override async Task WriteNode(WriteNodeRequest request, IServerStreamWriter<WriteNodeResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.WriteNode(
                this.MapHeader(request.Header),
                request.PartnerIdentifier,
                this.mapper.Map<IWriteNodeInput>(request.WriteNodeInput)));
    }

    public override async Task ListParameters(ListParametersRequest request, IServerStreamWriter<ListParametersResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.ListParameters(
                this.MapHeader(request.Header),
                request.PartnerIdentifier,
                request.DisableDtcControl,
                this.mapper.Map<IReadParameterInput[]>(request.ReadParameterInputs)));
    }

    public override async Task ControlParameters(ControlParametersRequest request, IServerStreamWriter<ControlParametersResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.ControlParameters(
                this.MapHeader(request.Header),
                request.PartnerIdentifier,
                this.mapper.Map<IControlParameterInput[]>(request.ControlParameterInputs)));
    }

    /// <summary>
    /// Each request on the client's stream starts a monitoring; all of them run until the client
    /// completes its request stream or cancels the call.
    /// </summary>
    public override async Task MonitorParameters(IAsyncStreamReader<MonitorParametersRequest> requestStream, IServerStreamWriter<ListParametersResponse> responseStream, ServerCallContext context)
    {
        // Every monitoring started from this stream gets the shared token and writes to the same
        // response stream.
        await this.ExecuteRequestStream(
            requestStream,
            context,
            (request, cancellationToken) => this.ExecuteProductService(
                responseStream,
                () => this.productService.MonitorParameters(
                    this.MapHeader(request.Header),
                    request.PartnerIdentifier,
                    this.mapper.Map<TimeSpan>(request.MonitorInterval),
                    cancellationToken,
                    this.mapper.Map<IMonitorParameterInput[]>(request.MonitorParameterInputs))));
    }

    public override async Task WriteParameters(WriteParametersRequest request, IServerStreamWriter<WriteParametersResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.WriteParameters(
                this.MapHeader(request.Header),
                request.PartnerIdentifier,
                this.mapper.Map<IWriteParameterInput[]>(request.WriteParameterInputs)));
    }

    public override async Task ListFaults(ListFaultsRequest request, IServerStreamWriter<ListFaultsResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.ListFaults(
                this.MapHeader(request.Header),
                this.mapper.Map<Types.Model.Fault.FaultReadoutType>(request.FaultReadoutTypes),
                request.ShouldReadExtendedNodes,
                this.mapper.Map<IFaultIdentifier[]>(request.FaultIdentifiers),
                request.Snapshot,
                this.mapper.Map<INodeIdentifier[]>(request.NodeIdentifiers)));
    }

    public override async Task ClearFaults(ClearFaultsRequest request, IServerStreamWriter<ClearFaultsResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.ClearFaults(
                this.MapHeader(request.Header),
                this.mapper.Map<IFaultIdentifier[]>(request.FaultIdentifiers),
                this.mapper.Map<INodeIdentifier[]>(request.NodeIdentifiers)));
    }

    public override async Task ListLamps(ListLampsRequest request, IServerStreamWriter<ListLampsResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.ListLamps(this.MapHeader(request.Header)));
    }

    /// <summary>
    /// Each request on the client's stream runs a routine; completing the request stream or
    /// cancelling the call cancels the routines still running (the stop of a routine that
    /// requires a manual stop).
    /// </summary>
    public override async Task ExecuteRoutine(IAsyncStreamReader<ExecuteRoutineRequest> requestStream, IServerStreamWriter<ExecuteRoutineResponse> responseStream, ServerCallContext context)
    {
        // Every routine started from this stream gets the shared token and writes to the same
        // response stream.
        await this.ExecuteRequestStream(
            requestStream,
            context,
            (request, cancellationToken) => this.ExecuteProductService(
                responseStream,
                () => this.productService.ExecuteRoutine(
                    this.MapHeader(request.Header),
                    this.mapper.Map<IRoutineSpecification>(request.Input),
                    cancellationToken)));
    }

    public override async Task TransferFiles(TransferFilesToNodeRequest request, IServerStreamWriter<ProgressResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.TransferFiles(
                this.MapHeader(request.Header),
                request.Path,
                this.mapper.Map<INodeIdentifier>(request.NodeIdentifier),
                this.mapper.Map<IFileInformation[]>(request.FilesInformation)));
    }

    public override async Task ResetNodes(ResetNodesRequest request, IServerStreamWriter<ProgressResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.ResetNodes(
                this.MapHeader(request.Header),
                this.mapper.Map<Types.Model.Node.NodeResetType>(request.ResetType),
                this.mapper.Map<IIso14229NodeIdentifier[]>(request.NodeIdentifiers)));
    }

    public override async Task SetNodeNormalMode(NodeNormalModeRequest request, IServerStreamWriter<ProgressResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.SetNodeNormalMode(
                this.MapHeader(request.Header),
                this.mapper.Map<INodeIdentifier>(request.NodeIdentifier)));
    }

    public override async Task SetBroadcast(BroadcastRequest request, IServerStreamWriter<ProgressResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.SetBroadcast(
                this.MapHeader(request.Header),
                request.Enabled,
                this.mapper.Map<INodeIdentifier[]>(request.NodeIdentifiers)));
    }

    public override async Task ReadVehiclePowerState(ReadVehiclePowerStateRequest request, IServerStreamWriter<ReadVehiclePowerStateResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.ReadVehiclePowerState(this.MapHeader(request.Header)));
    }

    public override async Task SovdVehicleUpdateListAvailableUpdatePackages(SovdListAvailableUpdatePackagesRequest request, IServerStreamWriter<SovdListAvailableUpdatePackagesResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.SovdVehicleUpdateListAvailableUpdatePackages(this.MapHeader(request.Header)));
    }

    public override async Task SovdVehicleUpdateExecuteVehiclePackage(SovdExecuteVehiclePackageRequest request, IServerStreamWriter<SovdExecuteVehiclePackageResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.SovdVehicleUpdateExecuteVehiclePackage(this.MapHeader(request.Header), request.UpdatePackageId));
    }

    public override async Task SovdVehicleUpdateGenerateVehicleReport(SovdGenerateVehicleReportRequest request, IServerStreamWriter<SovdGenerateVehicleReportResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.SovdVehicleUpdateGenerateVehicleReport(this.MapHeader(request.Header)));
    }

    public override async Task<SovdSetTimeResponse> SovdVehicleUpdateSetTime(SovdSetTimeRequest request, ServerCallContext context)
    {
        // Unary calls follow the same rule as the streaming ones: a failure is logged and returned
        // as a mapped response, so the status stays OK.
        try
        {
            await this.productService.SovdVehicleUpdateSetTime(this.MapHeader(request.Header));
            return new SovdSetTimeResponse();
        }
        catch (Exception ex)
        {
            this.log.Error($"Error when trying to {nameof(SovdVehicleUpdateSetTime)} {ex}");
            return this.mapper.Map<SovdSetTimeResponse>(ex);
        }
    }

    public override async Task<SovdSetWellKnownFactoryResponse> SovdVehicleUpdateSetWellKnownFactory(SovdSetWellKnownFactoryRequest request, ServerCallContext context)
    {
        try
        {
            await this.productService.SovdVehicleUpdateSetWellKnownFactory(this.MapHeader(request.Header), request.WellKnownConfigUrl);
            return new SovdSetWellKnownFactoryResponse();
        }
        catch (Exception ex)
        {
            this.log.Error($"Error when trying to {nameof(SovdVehicleUpdateSetWellKnownFactory)} {ex}");
            return this.mapper.Map<SovdSetWellKnownFactoryResponse>(ex);
        }
    }

    public override async Task SovdVehicleUpdatePushFiles(SovdPushFilesRequest request, IServerStreamWriter<SovdPushFilesResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.SovdVehicleUpdatePushFiles(
                this.MapHeader(request.Header),
                this.mapper.Map<IFilePushInfo[]>(request.Files)));
    }

    /// <summary>
    /// The request carries no header, so the service gets an empty one.
    /// </summary>
    public override async Task<SovdGetCertificateStatusResponse> SovdCertificateHandlerGetCertificateStatus(SovdGetCertificateStatusRequest request, ServerCallContext context)
    {
        try
        {
            // The request has no header to map, so a new empty one is passed.
            var certificateStatus = await this.productService.SovdCertificateHandlerGetCertificateStatus(new Types.Services.ProductService.Header());
            return this.mapper.Map<ICertificateStatus, SovdGetCertificateStatusResponse>(certificateStatus);
        }
        catch (Exception ex)
        {
            this.log.Error($"Error when trying to {nameof(SovdCertificateHandlerGetCertificateStatus)} {ex}");
            return this.mapper.Map<SovdGetCertificateStatusResponse>(ex);
        }
    }

    /// <summary>
    /// The request carries no header, so the service gets an empty one; an empty ECU list is
    /// passed as null, the service's default.
    /// </summary>
    public override async Task SovdCertificateHandlerForceGenerationCsr(SovdForceGenerationCsrRequest request, IServerStreamWriter<ProgressResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteProductService(
            responseStream,
            () => this.productService.SovdCertificateHandlerForceGenerationCsr(new Types.Services.ProductService.Header(), request.Ecus.Count > 0 ? request.Ecus.ToList() : null!),
            progress => new ProgressResponse
            {
                Progress = progress,
            });
    }

    /// <summary>
    /// Every RPC goes through this helper, so all headers are converted by the same mapper profile.
    /// </summary>
    private IHeader MapHeader(Dordera.ProdCom.Proto.Header header) => this.mapper.Map<IHeader>(header);

    /// <summary>
    /// Runs every request read from the client's stream, all on one token, which is cancelled
    /// once the client completes its request stream or the call is cancelled; returns when every
    /// run has ended.
    /// </summary>
    private async Task ExecuteRequestStream<TRequest>(
        IAsyncStreamReader<TRequest> requestStream,
        ServerCallContext context,
        Func<TRequest, CancellationToken, Task> execute,
        [CallerFilePath] string filePath = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0)
    {
        // Linked to the call's token, so cancelling the call also cancels every run; the explicit
        // Cancel below covers the end of the request stream.
        using var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(context.CancellationToken);
        // Filled from the subscription's OnNext, one task per request.
        var executions = new List<Task>();
        // Released by either the error or the completion callback, whichever ends the request
        // stream.
        var completedEvent = new AutoResetEvent(false);

        // Task.Run starts each run without waiting for it, so one long monitoring or routine does
        // not stop later requests from being read.
        var disposable = requestStream.AsObservable(context.CancellationToken).Subscribe(
            request => executions.Add(Task.Run(() => execute(request, cancellationTokenSource.Token))),
            error =>
            {
                // The caller attributes fill filePath, memberName and lineNumber, so the log names
                // the RPC method rather than this helper.
                this.log.Error($"Request stream Exception {error}", filePath, memberName, lineNumber);
                // After a read error the runs are still cancelled and awaited, the same as after a
                // normal end.
                completedEvent.Set();
            },
            () => completedEvent.Set());

        // Blocks the calling thread until the client stops sending.
        completedEvent.WaitOne();
        disposable.Dispose();

        // The token must be cancelled before WhenAll. Runs that end only on cancellation, such as
        // monitorings, would otherwise keep WhenAll from ever returning.
        cancellationTokenSource.Cancel();
        await Task.WhenAll(executions);
    }

    /// <summary>
    /// Shared streaming pattern: subscribe, write each mapped result, then block until the
    /// observable ends. Errors are written as a mapped response on the stream, so the RPC still
    /// finishes with OK status.
    /// </summary>
    private async Task ExecuteProductService<TResponse, TGrpcResponse>(
        IServerStreamWriter<TGrpcResponse> responseStream,
        Func<IObservable<TResponse>> getObservable,
        Func<TResponse, TGrpcResponse>? mapResponse = null,
        [CallerFilePath] string filePath = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0)
    {
        // Without an explicit mapping, each result goes through the mapper from TResponse to
        // TGrpcResponse.
        mapResponse ??= response => this.mapper.Map<TResponse, TGrpcResponse>(response);

        try
        {
            var completedEvent = new AutoResetEvent(false);

            // The subscription's callbacks are synchronous, so each write below is waited for
            // inside the callback.
            var disposable = getObservable.Invoke().Subscribe(
                response =>
                {
                    try
                    {
                        var grpcResponse = mapResponse(response);

                        // The lock is held for the whole write, including the wait, so a second
                        // write cannot start while one is still pending.
                        lock (this.grpcStreamLock)
                        {
                            responseStream.WriteAsync(grpcResponse).Wait();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure in mapping or writing ends the call. An error response is sent
                        // and the waiting thread is released, which then disposes the subscription
                        // and stops further results.
                        this.log.Error($"OnNext Exception {ex}", filePath, memberName, lineNumber);
                        var errorResponse = this.mapper.Map<TGrpcResponse>(ex);

                        try
                        {
                            lock (this.grpcStreamLock)
                            {
                                responseStream.WriteAsync(errorResponse).Wait();
                            }
                        }
                        finally
                        {
                            // Releases the waiting thread even when the error response cannot be
                            // written, so the call cannot hang.
                            completedEvent.Set();
                        }
                    }
                },
                error =>
                {
                    // An error from the observable is sent as one mapped response, and the call
                    // then ends with OK status.
                    this.log.Error($"OnError Exception {error}", filePath, memberName, lineNumber);

                    var errorResponse = this.mapper.Map<TGrpcResponse>(error);

                    try
                    {
                        lock (this.grpcStreamLock)
                        {
                            responseStream.WriteAsync(errorResponse).Wait();
                        }
                    }
                    finally
                    {
                        // Releases the waiting thread even when the error response cannot be
                        // written.
                        completedEvent.Set();
                    }
                },
                () => completedEvent.Set());

            // Waits for completion, an error, or a failed write, whichever comes first.
            completedEvent.WaitOne();
            // Unsubscribing stops the observable after an early end caused by a failed write.
            disposable.Dispose();
        }
        catch (Exception ex)
        {
            // Covers getObservable or Subscribe throwing before any result arrives, such as a
            // mapping failure while the request is converted.
            this.log.Error($"Caught Exception {ex}", filePath, memberName, lineNumber);
            var errorResponse = this.mapper.Map<TGrpcResponse>(ex);

            lock (this.grpcStreamLock)
            {
                responseStream.WriteAsync(errorResponse).Wait();
            }
        }

        // Only meets the async signature. All the work above has run synchronously, so the task is
        // already complete when it is returned.
        await Task.CompletedTask;
    }
}
