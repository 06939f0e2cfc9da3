/*
 * Adapts the public package manager interface to a core package manager service. Each public
 * method maps its inputs to core types through the mapper, calls the core service, and maps the
 * results back. Streaming results go through CreateObservable, which adds START/FINISH/ERROR
 * logging keyed by a per-subscription Guid and drops repeated mapped responses; the list-returning
 * methods block on that observable until it completes. Single-response calls go through the async
 * HandlePackageManagerResponse, which logs timing and turns any exception into a failed response
 * instead of throwing. Headers are written to the header repository before the core work runs:
 * directly in SendReport, and at subscription time in CreateObservable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Package;
using Dordera.ProdCom.Types.Services.ProductService;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;

using ElvaRo.Facade.Domain;

using PackageManagerResponseTypes = ElvaRo.Core.ValueObjects.PackageAggregate;
using PackageAggregate = ElvaRo.Core.ValueObjects.PackageAggregate;
using NodeAggregate = ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Facade;

internal class PackageManagerService : ServiceBase, Dordera.ProdCom.Types.Services.PackageManager.IPackageManagerService
{
    private readonly ILogService logService;
    private readonly ElvaRo.Core.Interfaces.IPackageManagerService packageManagerService;
    private readonly Interfaces.IMapperService mapperService;
    private readonly IHeaderRepository headerRepository;

    public PackageManagerService(ISerializer serializer,
    ILogService logService,
    ElvaRo.Core.Interfaces.IPackageManagerService packageManagerService,
    Interfaces.IMapperService mapperService,
    IHeaderRepository headerRepository)
    : base(serializer)
    {
        ArgumentNullException.ThrowIfNull(logService);
        ArgumentNullException.ThrowIfNull(packageManagerService);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(headerRepository);

        this.logService = logService;
        this.packageManagerService = packageManagerService;
        this.mapperService = mapperService;
        this.headerRepository = headerRepository;
    }

    public IObservable<IPrepareOfflineProgress> PrepareOffline(IHeader header, IReadOnlyList<IPrepareOfflineRequest> requests)
    {
        ArgumentNullException.ThrowIfNull(header);
        ArgumentNullException.ThrowIfNull(requests);

        // An empty request list is rejected here, before any mapping or core call takes place.
        if (requests.Any() == false)
        {
            throw new ArgumentException($"{nameof(requests)} must NOT be empty.", nameof(requests));
        }

        // Mapping runs when PrepareOffline is called, not on subscription, so a mapping failure is
        // thrown to the caller rather than delivered through OnError.
        var packageRequests = mapperService.Map<IReadOnlyList<PackageAggregate.IPrepareOfflineInput>>(requests);
        var productHeader = mapperService.Map<ElvaRo.Core.ValueObjects.ProdComAggregate.IHeader>(header);

        // Observable.Create defers the wrapper's setup (header storing, START log, subscription to
        // the core stream) until the caller subscribes. OverallProgress supplies the percentage
        // shown in each Debug log line.
        return CreateObservable<IPrepareOfflineProgress, PackageAggregate.IPrepareOfflineOutput>(
            packageManagerService.PrepareOffline(productHeader, packageRequests),
            header,
            getProgressFunc: response => response.OverallProgress,
            properties: GetProperties(header.UserLanguage, $"{nameof(header)}.{nameof(header.UserLanguage)}")
            .And(requests, $"{nameof(requests)}")
            );
    }

    public IReadOnlyList<IOfflinePackage> GetStoredPackages(
        IReadOnlyList<IChassisIdentifier>? chassisIdentifiers = null,
        IPackageQuery? query = null,
        IReadOnlyList<string>? omitFields = null)
    {
        // The mapped chassis identifiers are copied into a List because that is the form passed to
        // the core GetStoredPackages.
        var packageIds = mapperService.Map<IReadOnlyList<NodeAggregate.IChassisIdentifier>>(chassisIdentifiers)!.ToList();
        var packageQuery = mapperService.Map<PackageAggregate.IPackageQuery>(query);

        // ToEnumerable().ToList() blocks until the stream completes. An OnError from the stream is
        // rethrown by the enumeration, so errors reach the caller as exceptions rather than as a
        // partial list.
        return CreateObservable<IOfflinePackage, PackageAggregate.IOfflinePackage>(
            serviceObservable: packageManagerService.GetStoredPackages(packageIds, packageQuery, omitFields).ToObservable(),
            properties: GetProperties(chassisIdentifiers, $"{nameof(chassisIdentifiers)}")
            .And(query, $"{nameof(query)}")
            .And(omitFields, $"{nameof(omitFields)}")
        )
        .ToEnumerable()
        .ToList();
    }


    /// <summary>
    /// Uses the same blocking pattern as GetStoredPackages, but the uris go to the core service
    /// unmapped.
    /// </summary>
    public IReadOnlyList<IResource> GetStoredResources(IReadOnlyList<string> uris)
    => CreateObservable<IResource, Core.ValueObjects.PackageAggregate.IResource>(
            serviceObservable: packageManagerService.GetStoredResources (uris).ToObservable (),
            properties : GetProperties (uris, $"{nameof (uris)}"))
        .ToEnumerable ()
        .ToList ();

    /// <summary>
    /// Result blocks on the async helper. Because the helper catches every exception, a core
    /// failure comes back as a failed response. Only the mapping on the next line can throw from
    /// here.
    /// </summary>
    public IPackageManagerResponse SaveReport(IReadOnlyList<IOperationReportRequest> reportInputs)
    {
        var inputs = mapperService.Map<IReadOnlyList<PackageAggregate.IOperationReportInput>>(reportInputs);

        return HandlePackageManagerResponse<PackageAggregate.IPackageManagerOutput, IPackageManagerResponse>(
            operation: () => packageManagerService.SaveReport(inputs),
            properties: GetProperties(reportInputs, $"{nameof(reportInputs)}")
            )
            .Result;
    }

    /// <summary>
    /// The mapped header is stored in the repository before the core call and is also passed
    /// directly to the core SendReport.
    /// </summary>
    public IPackageManagerResponse SendReport(IReadOnlyList<IChassisIdentifier> chassisIds, IHeader header)
    {
        var inputs = mapperService.Map<IReadOnlyList<NodeAggregate.IChassisIdentifier>>(chassisIds);
        var coreHeader = mapperService.Map<Core.ValueObjects.ProdComAggregate.IHeader>(header);

        headerRepository.AddOrUpdate(coreHeader);

        return HandlePackageManagerResponse<PackageAggregate.IPackageManagerOutput, IPackageManagerResponse>(
            operation: () => packageManagerService.SendReport(inputs, coreHeader),
            properties: GetProperties(chassisIds, $"{nameof(chassisIds)}")
            ).Result;
    }

    /// <summary>
    /// The log properties hold the mapped package status, not the caller's status value.
    /// </summary>
    public IPackageManagerResponse UpdateOperationPackageStatus(IChassisIdentifier chassisIdentifier,
        string id, OperationPackageStatus status)
    {
        var chassisId = mapperService.Map<NodeAggregate.IChassisIdentifier>(chassisIdentifier);
        var packageStatus = mapperService.Map<PackageAggregate.OperationPackageStatus>(status);

        return HandlePackageManagerResponse<PackageAggregate.IPackageManagerOutput, IPackageManagerResponse>(
            operation: () => packageManagerService.UpdateOperationPackageStatus(chassisId, id, packageStatus),
            properties: GetProperties(chassisIdentifier, $"{nameof(chassisIdentifier)}")
                .And(id, $"{nameof(id)}")
                .And(packageStatus, $"{nameof(packageStatus)}")
            ).Result;
    }

    /// <summary>
    /// Uses the synchronous helper overload, which has no catch block. An exception from the core
    /// CanPrepareOffline therefore propagates to the caller, and no FINISH entry is logged.
    /// </summary>
    public bool CanPrepareOffline()
        => HandlePackageManagerResponse(() => packageManagerService.CanPrepareOffline());

    /// <summary>
    /// Wraps a core stream so each subscriber receives mapped responses. The caller-info parameters
    /// make log entries point at the public method that called this. The optional callbacks run
    /// before the matching observer notification, and any exception they throw is discarded.
    /// </summary>
    private IObservable<TResponse> CreateObservable<TResponse, TResult>(
        IObservable<TResult> serviceObservable,
        IHeader? header = null,
        Func<TResponse, int>? getProgressFunc = null,
        Properties? properties = null,
        Action<TResult, TResponse, Guid>? onNext = null,
        Action<Exception>? onError = null,
        Action? onCompleted = null,
        [CallerFilePath] string filePath = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0
    )
    =>  Observable.Create<TResponse>
    (
        observer =>
        {
            // The id, the stopwatch and the finished flag are created inside the subscribe lambda.
            // Each subscription therefore has its own set, and the START, progress and FINISH
            // lines for one subscription share the same id.
            var id = Guid.NewGuid();
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            // The finished flag makes every notification after the first OnError or OnCompleted a
            // no-op, so the observer is terminated at most once.
            var isFinished = false;

            try
            {
                // Header mapping and storing happen on every subscription. A failure here is
                // caught below and delivered as OnError instead of being thrown to the subscriber.
                var coreHeader = mapperService.Map<Core.ValueObjects.ProdComAggregate.IHeader?>(header);
                headerRepository.AddOrUpdate(coreHeader!);

                var callProperties = SerializeToJson(properties);

                logService.Trace($" START: '{id}'{Environment.NewLine}{callProperties}",
                    filePath, memberName, lineNumber);

                // Holds the last response that was forwarded, so an identical consecutive response
                // can be skipped.
                TResponse? previousResponse = default;

                return serviceObservable.Subscribe(
                    result =>
                    {
                        if(isFinished)
                        {
                            return;
                        }

                        try
                        {
                            var response = mapperService.Map<TResponse>(result);

                            // Equality is whatever TResponse.Equals provides. With value equality,
                            // progress results that map to 40, 40, 55 forward only 40 and 55. A
                            // null response is never treated as a duplicate.
                            if(response is not null && response.Equals(previousResponse))
                            {
                                return;
                            }

                            previousResponse = response;

                            var resultProperties = GetProperties(response, $"response");
                            var resultPropertiesJson = SerializeToJson(resultProperties);
                            // Without a progress function the percentage is 0. The ",5" format
                            // right-aligns it in five characters.
                            var percentage = getProgressFunc?.Invoke(response) ?? 0;

                            logService.Debug($"{percentage,5}%: '{id}'{Environment.NewLine}{resultPropertiesJson}",
                                filePath, memberName, lineNumber);

                            try
                            {
                                // Exceptions thrown by the callback are swallowed so the observer
                                // still receives this item.
                                onNext?.Invoke(result, response, id);
                            }
                            catch
                            {
                                // Suppress any exceptions thrown by the callback.
                            }

                            observer.OnNext(response);
                        }
                        catch (Exception e)
                        {
                            // A failure while mapping, logging or calling observer.OnNext drops
                            // only this item. It is logged as a warning and the stream keeps
                            // running.
                            logService.Warn($"  WARN: '{id}'{Environment.NewLine}OnNext Exception {e.CreateReport()}",
                                filePath, memberName, lineNumber);
                        }
                    },
                    error =>
                    {
                        if(isFinished)
                        {
                            return;
                        }
                        // The flag is set before the observer is called, so any notification
                        // raised from inside OnError is ignored.
                        isFinished = true;
                        stopwatch.Stop();

                        logService.Error($" ERROR: '{id}'  '{stopwatch.Elapsed}'.{Environment.NewLine}OnError Exception {error.CreateReport()}",
                            filePath, memberName, lineNumber);

                        try
                        {
                            onError?.Invoke(error);
                        }
                        catch
                        {
                            // Suppress any exceptions thrown by the callback.
                        }
                        observer.OnError(error);
                    },
                    () =>
                    {
                        if(isFinished)
                        {
                            return;
                        }
                        // As in the error path, the flag is set before logging and notifying so
                        // completion is forwarded at most once.
                        isFinished = true;
                        stopwatch.Stop();

                        logService.Trace($"FINISH: '{id}'  '{stopwatch.Elapsed}'.",
                            filePath, memberName, lineNumber);

                        try
                        {
                            onCompleted?.Invoke();
                        }
                        catch
                        {
                            // Suppress any exceptions thrown by the callback.
                        }
                        observer.OnCompleted();
                    }
                );
            }
            catch (Exception e)
            {
                // The stream is marked finished so that any later notification is ignored.
                isFinished = true;
                stopwatch.Stop();

                logService.Error($" ERROR: '{id}'  '{stopwatch.Elapsed}'.{Environment.NewLine}Caught Exception {e.CreateReport()}",
                    filePath, memberName, lineNumber);

                observer.OnError(e);
            }
            // Reached only through the catch path. On success the core subscription is returned,
            // so disposing it unsubscribes from the core stream.
            return Disposable.Empty;
        }
    );

    /// <summary>
    /// Logs START with the serialized properties, awaits the core operation, logs FINISH with the
    /// elapsed time, and maps the output to the public response type.
    /// </summary>
    private async Task<TResponse> HandlePackageManagerResponse<TResult, TResponse>(Func<Task<TResult>> operation,
        Properties? properties = null,
        [CallerFilePath] string filePath = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0)
    where TResult : PackageManagerResponseTypes.IPackageManagerOutput
    {
        var id = Guid.NewGuid();
        var stopwatch = System.Diagnostics.Stopwatch.StartNew();

        try
        {
            var json = SerializeToJson(properties);
            logService.Trace($" START: '{id}'{Environment.NewLine}{json}",
                filePath, memberName, lineNumber);

            var response = await operation();

            stopwatch.Stop();
            logService.Trace($"FINISH: '{id}'  '{stopwatch.Elapsed}'.",
                filePath, memberName, lineNumber);
            // Mapping sits inside the try, so a mapping failure also produces the failed response
            // below.
            return mapperService.Map<TResponse>(response);
        }
        catch (Exception e)
        {
            stopwatch.Stop();
            logService.Error($" ERROR: '{id}'  '{stopwatch.Elapsed}'.{Environment.NewLine}Caught Exception {e.CreateReport()}",
                filePath, memberName, lineNumber);

            // Every exception becomes a PackageManagerOutput built with false and the exception
            // wrapped in ProdComException, which is mapped like a normal result. Callers therefore
            // never see an exception from this helper.
            return mapperService.Map<TResponse>(
                new Core.ValueObjects.PackageAggregate.PackageManagerOutput(
                    false,
                    new ProdComException(e)));
        }
    }

    /// <summary>
    /// Synchronous overload used by CanPrepareOffline. It logs START and FINISH around the call but
    /// has no properties and no exception handling, and it returns the result unmapped.
    /// </summary>
    private TResult HandlePackageManagerResponse<TResult>(Func<TResult> operation,
        [CallerFilePath] string filePath = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0)
    {
        var stopwatch = System.Diagnostics.Stopwatch.StartNew();
        var id = Guid.NewGuid();

        logService.Trace($" START: '{id}'{Environment.NewLine}",
            filePath, memberName, lineNumber);

        var response = operation();

        stopwatch.Stop();
        logService.Trace($"FINISH: '{id}'  '{stopwatch.Elapsed}'.",
            filePath, memberName, lineNumber);

        return response;
    }
}
