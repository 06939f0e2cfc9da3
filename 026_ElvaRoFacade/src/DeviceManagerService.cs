/*
 * Adapts the core device manager to the ProdCom device manager contract and traces every call.
 * Each public method gathers its arguments into a properties bag and passes the contract process
 * and a lambda to Execute. Execute logs START with the arguments as JSON, maps the contract
 * process to the core process type, runs the lambda against the core service, and logs FINISH with
 * the elapsed time and result. On any exception it logs ERROR and rethrows. Only GetProcessStatus
 * maps its result back to a contract type; the other methods return the core service's value
 * unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Dordera.ProdCom.Types.Model.Device;
using Dordera.ProdCom.Types.Services.DeviceManager;
using ElvaRo.Core.Interfaces;
using ElvaRo.Facade.Interfaces;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace ElvaRo.Facade;

internal class DeviceManagerService
    : ServiceBase, Dordera.ProdCom.Types.Services.DeviceManager.IDeviceManagerService
{
    private readonly ElvaRo.Core.Interfaces.IDeviceManagerService deviceManagerService;
    private readonly IMapperService mapperService;
    private readonly ILogService logService;

    /// <summary>
    /// The serializer goes to ServiceBase, which supplies SerializeToJson; a null dependency fails
    /// here instead of on the first call.
    /// </summary>
    public DeviceManagerService(ElvaRo.Core.Interfaces.IDeviceManagerService deviceManagerService, IMapperService mapperService, ILogService logService, ISerializer serializer)
        : base(serializer)
    {
        ArgumentNullException.ThrowIfNull(deviceManagerService, nameof(deviceManagerService));
        ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));
        ArgumentNullException.ThrowIfNull(logService, nameof(logService));

        this.deviceManagerService = deviceManagerService;
        this.mapperService = mapperService;
        this.logService = logService;
    }

    public ProcessStatus GetProcessStatus(Process process)
        => Execute(
            process,
            (p) =>
            {
                var processStatus = this.deviceManagerService.GetProcessStatus(p);
                // The core status is mapped to the contract ProcessStatus before Execute logs and
                // returns it.
                return this.mapperService.Map<ProcessStatus>(processStatus);
            },
            GetProperties(process, nameof(process)));

    public int StartProcess(Process process, params string[] args)
        => Execute(
            process,
            (p) =>
            {
                // args reach the core service unmapped; And adds them to the logged properties
                // next to the process.
                return this.deviceManagerService.StartProcess(p, args);
            },
            GetProperties(process, nameof(process))
                .And(args, nameof(args)));

    public bool StopProcess(Process process)
        => Execute(
            process,
            (p) =>
            {
                return this.deviceManagerService.StopProcess(p);
            },
            GetProperties(process, nameof(process)));

    public string GetProcessPath(Process process)
        => Execute(
            process,
            (p) =>
            {
                return this.deviceManagerService.GetProcessPath(p);
            },
            GetProperties(process, nameof(process)));

    /// <summary>
    /// The caller attributes capture the public method's file, member and line, so every log entry
    /// points at the public method that called it and not at this helper.
    /// </summary>
    private TResult Execute<TInput, TResult>(
        [DisallowNull] TInput input,
        Func<ElvaRo.Core.ValueObjects.DeviceAggregate.Process, TResult> operation,
        Domain.Properties properties,
        [CallerFilePath] string filePath = "",
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0)
    {
        // A fresh id for each call links its START entry to its FINISH or ERROR entry when calls
        // interleave in the log.
        var id = Guid.NewGuid();
        var stopwatch = Stopwatch.StartNew();

        try
        {
            var json = this.SerializeToJson(properties);
            this.logService.Trace($" START: '{id}'{Environment.NewLine}{json}", filePath, memberName, lineNumber);

            // Mapping runs inside the try, so a failed input conversion is logged as ERROR under
            // the same id and then rethrown.
            var process = this.mapperService.Map<ElvaRo.Core.ValueObjects.DeviceAggregate.Process>(input);

            var result = operation(process);

            // The stopwatch stops before the result is serialized, so the logged time covers
            // argument logging, mapping and the core call but not result logging.
            stopwatch.Stop();

            var resultJson = this.SerializeToJson(GetProperties(result, "result"));
            this.logService.Trace($"FINISH: '{id}'  '{stopwatch.Elapsed}'.{Environment.NewLine}{resultJson}", filePath, memberName, lineNumber);

            return result;
        }
        catch (Exception exception)
        {
            stopwatch.Stop();

            this.logService.Error($" ERROR: '{id}'  '{stopwatch.Elapsed}'.{Environment.NewLine}Caught Exception {exception.CreateReport()}", filePath, memberName, lineNumber);

            // throw; keeps the original stack trace for the caller.
            throw;
        }
    }
}
