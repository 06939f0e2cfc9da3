/*
 * Runs file download, delete and write operations over gRPC, each streaming progress back to the
 * client. The three public calls only build an observable of unsigned progress values and pass it
 * to ExecuteFidoService. That helper subscribes, writes every value as a ProgressResponse under a
 * shared lock, and blocks until the observable completes, fails or a write throws. Failures at any
 * stage are logged with the caller's file, member and line, then sent as a ProgressResponse mapped
 * from the exception rather than ending the call with a gRPC error.
 */
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;

using AutoMapper;

using Dordera.ProdCom.Proto;
using Dordera.ProdCom.Types.Model.File;
using Dordera.ProdCom.Types.Services.Fido;

using Grpc.Core;
using ElvaRo.Core.Interfaces;

namespace GrpcServer;

using FidoService = Dordera.ProdCom.Proto.FidoService;
using IFidoService = Dordera.ProdCom.Types.Services.Fido.IFidoService;

public class FidoGrpcService : FidoService.FidoServiceBase
{
    private readonly IFidoService fidoService;
    private readonly IMapper mapper;
    private readonly ILogService log;
    /// <summary>
    /// Guards the response stream, which accepts one pending write at a time, against callbacks
    /// that arrive on different threads.
    /// </summary>
    private readonly object grpcStreamLock = new();

    public FidoGrpcService(IFidoService fidoService, IMapper mapper, ILogService log)
    {
        if (fidoService == null) throw new ArgumentNullException(nameof(fidoService));
        if (mapper == null) throw new ArgumentNullException(nameof(mapper));
        if (log == null) throw new ArgumentNullException(nameof(log));
        this.fidoService = fidoService;
        this.mapper = mapper;
        this.log = log;
    }

    public override async Task DownloadFiles(DownloadFilesRequest request, IServerStreamWriter<ProgressResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteFidoService(
            responseStream,
            () => 
            {
                // Building the array inside the lambda defers mapping until ExecuteFidoService
                // invokes it within its try, so a mapping failure is reported on the stream.
                IFileInformation[] fileIdentifiers = this.mapper.Map<IFileInformation[]>(request.FileIdentifiers);
                return this.fidoService.DownloadFiles(fileIdentifiers);
            });
    }

    public override async Task DeleteFiles(DeleteFilesRequest request, IServerStreamWriter<ProgressResponse> responseStream, ServerCallContext context)
    {
        // The identifiers pass straight through as an array, with no mapping step as in
        // DownloadFiles.
        await this.ExecuteFidoService(
            responseStream,
            () => this.fidoService.DeleteFiles(request.FileIdentifiers.ToArray()));
    }

    public override async Task WriteFile(WriteFileRequest request, IServerStreamWriter<ProgressResponse> responseStream, ServerCallContext context)
    {
        await this.ExecuteFidoService(
            responseStream,
            () => this.fidoService.WriteFile(request.FileIdentifier, request.Content));
    }

    /// <summary>
    /// The caller attributes fill filePath, memberName and lineNumber at each call site, so log
    /// entries name DownloadFiles, DeleteFiles or WriteFile rather than this helper. The thread
    /// blocks on WaitOne until completion, OnError or a failed progress write sets the event.
    /// </summary>
    private async Task ExecuteFidoService(
        IServerStreamWriter<ProgressResponse> responseStream,
        Func<IObservable<uint>> getObservable,
        [CallerFilePath] string filePath = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0)
    {
        try
        {
            var completedEvent = new AutoResetEvent(false);

            var disposable = getObservable.Invoke().Subscribe(
                progress =>
                {
                    try
                    {
                        // The uint value is cast to int, so a progress of 75 is sent as 75.
                        var progressResponse = new ProgressResponse
                        {
                            Progress = (int)progress,
                        };

                        lock (this.grpcStreamLock)
                        {
                            responseStream.WriteAsync(progressResponse).Wait();
                        }
                    }
                    catch (Exception ex)
                    {
                        this.log.Error($"OnNext Exception {ex}", filePath, memberName, lineNumber);
                        var errorResponse = this.mapper.Map<ProgressResponse>(ex);

                        try
                        {
                            lock (this.grpcStreamLock)
                            {
                                responseStream.WriteAsync(errorResponse).Wait();
                            }
                        }
                        finally
                        {
                            // A failed write ends the wait, so the call can return while the
                            // source still emits; the Dispose below then unsubscribes.
                            completedEvent.Set();
                        }
                    }
                },
                error =>
                {
                    this.log.Error($"OnError Exception {error}", filePath, memberName, lineNumber);

                    var errorResponse = this.mapper.Map<ProgressResponse>(error);

                    try
                    {
                        lock (this.grpcStreamLock)
                        {
                            responseStream.WriteAsync(errorResponse).Wait();
                        }
                    }
                    finally
                    {
                        completedEvent.Set();
                    }
                },
                () => completedEvent.Set());

            // A signal set before this point stays pending, so an observable that finishes during
            // Subscribe does not block here.
            completedEvent.WaitOne();
            disposable.Dispose();
        }
        catch (Exception ex)
        {
            this.log.Error($"Caught Exception {ex}", filePath, memberName, lineNumber);
            var errorResponse = this.mapper.Map<ProgressResponse>(ex);

            lock (this.grpcStreamLock)
            {
                responseStream.WriteAsync(errorResponse).Wait();
            }
        }

        // Everything above runs synchronously on the request thread, and awaiting an already
        // completed task returns immediately.
        await Task.CompletedTask;
    }
}
