/*
 * Handles a Tea2 parameter-monitoring request. The mapper turns the request into the library's
 * Tea2 ParameterMonitoring command, and the command's ExecuteAsync goes to the base helper, which
 * exposes the MonitoringProgress reports and the final IParameterMonitoringResult as an observable
 * of responses.
 */
using Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2;
using ElvaRo.ApciPlusWrapper.Interfaces;

using ApciPlusParameterMonitoring = Torronix.ApciPlus.Tea2.ParameterMonitoring;
using IDataSource = ElvaRo.ApciPlusWrapper.Domain.IDataSource;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2;

internal class Tea2ParameterMonitoringHandler : RequestHandlerBase<Tea2ParameterMonitoringRequest,
    ITea2ParameterMonitoringResponse>
{
    public Tea2ParameterMonitoringHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2ParameterMonitoringResponse>> Handle(Tea2ParameterMonitoringRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        // The node, the parameters and the timing settings reach the library command only through
        // this mapping, so any new request property must also be handled by the mapping.
        var monitoring = MapperService.Map<ApciPlusParameterMonitoring>(request);

        return FromApciPlusAsync<MonitoringProgress, IParameterMonitoringResult>((progress,
                                                                                  ct) => monitoring.ExecuteAsync(progress, ct),
                                                                                 cancellationToken);
    }
}
