/*
 * Adapts the core file service to the ProdCom contract by wrapping each core progress stream in a
 * logging observable. Each public method serializes its arguments right away, calls the core
 * service once to get its observable, and passes both to CreateObservable. For each subscription,
 * CreateObservable logs START and forwards only rising progress values capped at 99. It logs and
 * forwards errors, and on completion it emits 100 before completing. The string overload of
 * DownloadFiles wraps each identifier in a FileInformation and then uses the other overload, which
 * maps the items to core file types.
 */
using System.Diagnostics;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Dordera.ProdCom.Types.Services.Fido;
using ElvaRo.Core.Interfaces;
using ElvaRo.Facade.Interfaces;

namespace ElvaRo.Facade;

internal class FidoService
    : ServiceBase, Dordera.ProdCom.Types.Services.Fido.IFidoService
{
    private readonly ElvaRo.Core.Interfaces.IFidoService fidoService;
    private readonly ILogService logService;
    private readonly IMapperService mapperService;

    public FidoService(ElvaRo.Core.Interfaces.IFidoService fidoService, ILogService logService, ISerializer serializer, IMapperService mapperService)
        : base(serializer)
    {
        ArgumentNullException.ThrowIfNull(fidoService, nameof(fidoService));
        ArgumentNullException.ThrowIfNull(logService, nameof(logService));
        ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));

        this.fidoService = fidoService;
        this.logService = logService;
        this.mapperService = mapperService;
    }

    public IObservable<uint> DownloadFiles(params string[] fileIdentifiers)
    {
        // A null array makes Select throw at once, before any observable exists; an empty array is
        // passed on as an empty request.
        var fileInformation = fileIdentifiers.Select(fi => new Dordera.ProdCom.Types.Model.File.FileInformation{ FileIdentifier = fi }).ToArray();
        return this.DownloadFiles(fileInformation);
    }

    public IObservable<uint> DownloadFiles(params Dordera.ProdCom.Types.Model.File.IFileInformation[] fileIdentifiers)
    {
        var json = this.SerializeToJson(GetProperties(fileIdentifiers, nameof(fileIdentifiers)));

        var input = this.mapperService.Map<ElvaRo.Core.ValueObjects.FileAggregate.IFileInformation[]>(fileIdentifiers);

        // The core call runs now, when DownloadFiles is called, not at subscription, and every
        // subscriber shares this one core observable.
        var serviceObservable = this.fidoService.DownloadFiles(input);

        return this.CreateObservable(serviceObservable, json);
    }

    public IObservable<uint> DeleteFiles(params string[] fileIdentifiers)
    {
        var json = this.SerializeToJson(GetProperties(fileIdentifiers, nameof(fileIdentifiers)));

        var serviceObservable = this.fidoService.DeleteFiles(fileIdentifiers);

        return this.CreateObservable(serviceObservable, json);
    }

    public IObservable<uint> WriteFile(string fileIdentifier, string content)
    {
        var json = this.SerializeToJson(GetProperties(fileIdentifier, nameof(fileIdentifier))
            .And(content, nameof(content)));

        var serviceObservable = this.fidoService.WriteFile(fileIdentifier, content);

        return this.CreateObservable(serviceObservable, json);
    }

    /// <summary>
    /// The caller attributes record the public method that called this helper, so log entries point
    /// to it; calls through the string overload of DownloadFiles are attributed to the other
    /// overload.
    /// </summary>
    private IObservable<uint> CreateObservable(
        IObservable<uint> serviceObservable,
        string requestJson,
        [CallerFilePath] string filePath = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0)
        => Observable.Create<uint>(observer =>
        {
            // This runs once per subscription, so each subscriber gets its own id, stopwatch and
            // progress tracking.
            var id = Guid.NewGuid();
            var stopwatch = Stopwatch.StartNew();

            try
            {
                this.logService.Trace($" START: '{id}'{Environment.NewLine}{requestJson}", filePath, memberName, lineNumber);

                uint? lastProgress = null;
                // Returning the core subscription means disposing the outer subscription also
                // unsubscribes from the core observable.
                return serviceObservable.Subscribe(
                    currentProgress =>
                    {
                        try
                        {
                            // Values of 100 or more become 99, so 100 is sent only by the
                            // completion handler; for example, 150 is forwarded as 99.
                            if (currentProgress >= 100)
                            {
                                currentProgress = 99;
                            }

                            var properties = GetProperties(currentProgress, nameof(currentProgress));
                            var json = this.SerializeToJson(properties);

                            // Only strictly rising values pass: a source of 10, 10, 5, 20 reaches
                            // the observer as 10, 20, and after 99 has been sent, later values of
                            // 100 or more are dropped.
                            if (lastProgress == null || lastProgress.Value < currentProgress)
                            {
                                this.logService.Debug($"{currentProgress,5}%: '{id}'{Environment.NewLine}{json}", filePath, memberName, lineNumber);

                                lastProgress = currentProgress;

                                observer.OnNext(currentProgress);
                            }
                        }
                        catch (Exception exception)
                        {
                            // Exceptions from logging or from the observer's OnNext are logged as
                            // a warning and swallowed, so the core subscription keeps running.
                            this.logService.Warn($"  WARN: '{id}'{Environment.NewLine}OnNext Exception {exception.CreateReport()}", filePath, memberName, lineNumber);
                        }
                    },
                    error =>
                    {
                        stopwatch.Stop();

                        this.logService.Error($" ERROR: '{id}'  '{stopwatch.Elapsed}'.{Environment.NewLine}OnError Exception {error.CreateReport()}", filePath, memberName, lineNumber);

                        observer.OnError(error);
                    },
                    () =>
                    {
                        // Completion always reports 100, even if the source never reached it, and
                        // does so before OnCompleted.
                        var result = 100u;

                        observer.OnNext(result);

                        var json = this.SerializeToJson(GetProperties(result, "result"));
                        this.logService.Debug($"{result,5}%: '{id}'{Environment.NewLine}{json}", filePath, memberName, lineNumber);

                        stopwatch.Stop();

                        this.logService.Trace($"FINISH: '{id}'  '{stopwatch.Elapsed}'.", filePath, memberName, lineNumber);

                        observer.OnCompleted();
                    });
            }
            catch (Exception exception)
            {
                stopwatch.Stop();

                this.logService.Error($" ERROR: '{id}'  '{stopwatch.Elapsed}'.{Environment.NewLine}Caught Exception {exception.CreateReport()}", filePath, memberName, lineNumber);

                // A failure before a subscription exists, such as Trace or Subscribe throwing, is
                // sent to the observer as an error, and the empty disposable below is returned.
                observer.OnError(exception);
            }

            return Disposable.Empty;
        });
}
