/*
 * Exposes disk management over gRPC: listing removable disks, unmounting a disk by name, and
 * copying files to a disk while streaming progress. Each call delegates to IDiskManagerService and
 * uses AutoMapper to convert between proto messages and domain types, including turning exceptions
 * into response messages. The transfer call subscribes to an observable of progress values and
 * writes each one as a ProgressResponse. It blocks until completion, an error or a failed write
 * sets an event. The callbacks and the outer handler all write to the stream under one shared
 * lock.
 */
using AutoMapper;
using Dordera.ProdCom.Proto;
using Dordera.ProdCom.Types.Model.Disk;
using Dordera.ProdCom.Types.Model.File;
using Dordera.ProdCom.Types.Services.DiskManager;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElvaRo.Core.Interfaces;

namespace GrpcServer;

using DiskManagerService = Dordera.ProdCom.Proto.DiskManagerService;

public class DiskManagerGrpcService : DiskManagerService.DiskManagerServiceBase
{
    private readonly IDiskManagerService diskManagerService;
    private readonly IMapper mapper;
    private readonly ILogService log;
    /// <summary>
    /// Serialises stream writes, because a gRPC server stream allows only one pending write and the
    /// observable callbacks may run on threads other than the request handler's.
    /// </summary>
    private readonly object grpcStreamLock = new();

    public DiskManagerGrpcService(IDiskManagerService diskManagerService, IMapper mapper, ILogService log)
    {
        ArgumentNullException.ThrowIfNull(diskManagerService);
        ArgumentNullException.ThrowIfNull(mapper);
        ArgumentNullException.ThrowIfNull(log);
        this.diskManagerService = diskManagerService;
        this.mapper = mapper;
        this.log = log;
    }

    public override Task<GetRemovableDisksResponse> GetRemovableDisks(GetRemovableDisksRequest request, ServerCallContext context)
    {
        try
        {
            var disks = diskManagerService.GetRemovableDisks();
            var response = new GetRemovableDisksResponse();
            this.log.Info($"Disks found: {disks.Count}");
            foreach (var diskInformation in disks)
            {
                var mappedDiskInformation = mapper.Map<Dordera.ProdCom.Proto.DiskInformation>(diskInformation);
                response.DiskInformations.Add(mappedDiskInformation);
            }

            return Task.FromResult(response);
        }
        catch (Exception ex)
        {
            this.log.Error($"Error when trying to {nameof(GetRemovableDisks)} {ex}");
            // Errors come back as a normal reply mapped from the exception, so the client must
            // inspect the response rather than expect a failed gRPC status.
            return Task.FromResult(this.mapper.Map<GetRemovableDisksResponse>(ex));
        }
    }

    public override Task<Empty> UnmountDisk(UnmountDiskRequest request, ServerCallContext context)
    {
        try
        {
            this.log.Debug("requested to unmount disk " + request.Name);
            this.diskManagerService.UnmountDisk(request.Name);
            return Task.FromResult(new Empty());
        }
        catch (Exception ex)
        {
            this.log.Error($"Error when trying to {nameof(UnmountDisk)} {ex}");
            // Unlike the other calls, unmount failures are rethrown, so gRPC reports them to the
            // client as a failed call.
            throw;
        }
    }

    public override async Task TransferFilesToDisk(TransferFilesToDiskRequest request, IServerStreamWriter<ProgressResponse> responseStream, ServerCallContext context)
    {
        try
        {
            // An AutoResetEvent; it is only waited on once, so either kind of reset event releases
            // the single WaitOne.
            var completedEvent = new AutoResetEvent(false);
            // Mapping runs inside the try, so file entries that fail to map end in the outer
            // catch, which writes one error response to the stream.
            var fileInformations = this.mapper.Map<IFileInformation[]>(request.FilesInformation.ToArray());
            var disposable = this.diskManagerService.TransferFilesToDisk(request.DiskName, fileInformations).Subscribe(
                progress =>
                {
                    try
                    {
                        var progressResponse = new ProgressResponse
                        {
                            Progress = (int)progress,
                        };

                        lock (this.grpcStreamLock)
                        {
                            // Blocking on each write while holding the lock keeps progress writes
                            // in order, and a write that throws lands in the catch below.
                            responseStream.WriteAsync(progressResponse).Wait();
                        }
                    }
                    catch (Exception ex)
                    {
                        this.log.Error($"OnNext Exception {ex}");
                        try
                        {
                            var errorResponse = this.mapper.Map<ProgressResponse>(ex);

                            lock (this.grpcStreamLock)
                            {
                                responseStream.WriteAsync(errorResponse).Wait();
                            }
                        }
                        finally
                        {
                            // Setting the event here ends the call after the first failed progress
                            // write, even though the transfer stays subscribed until the Dispose
                            // below.
                            completedEvent.Set();
                        }
                    }
                },
                error =>
                {
                    this.log.Error($"OnError Exception {error}");
                    try
                    {
                        var errorResponse = this.mapper.Map<ProgressResponse>(error);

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
                () =>
                {
                    this.log.Info("grpc end");
                    completedEvent.Set();
                });

            // If the observable completes or fails during Subscribe, the event is already set and
            // this returns at once, since the signal persists until one waiter passes.
            completedEvent.WaitOne();
            // Unsubscribes from the transfer on a pool thread and awaits it, so the call returns
            // only after Dispose has finished.
            await Task.Run(() => disposable.Dispose());
        }
        catch (Exception ex)
        {
            this.log.Error($"Caught Exception {ex}");
            var errorResponse = this.mapper.Map<ProgressResponse>(ex);

            lock (this.grpcStreamLock)
            {
                responseStream.WriteAsync(errorResponse).Wait();
            }
        }
    }
}
