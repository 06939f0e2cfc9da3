/*
 * Handles a Tea2Plus monitoring request the same way as the Tea2 handler. The request is mapped
 * onto the library's Tea2PlusParameterMonitoring command, and its ExecuteAsync goes to the base
 * helper, which yields MonitoringProgress updates and the final IParameterMonitoringResult as
 * observable responses.
 */
using Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands;
using ElvaRo.ApciPlusWrapper.Interfaces;

using IDataSource = ElvaRo.ApciPlusWrapper.Domain.IDataSource;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2Plus;

internal class Tea2PlusParameterMonitoringHandler : RequestHandlerBase<Tea2PlusParameterMonitoringRequest,
    ITea2PlusParameterMonitoringResponse>
{
    public Tea2PlusParameterMonitoringHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusParameterMonitoringResponse>>
        Handle(Tea2PlusParameterMonitoringRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        // Unlike the Tea2 request, this source also carries SecurityDataSource and Fingerprint,
        // and those reach the command only if the mapping reads them.
        var monitoring = MapperService.Map<Tea2PlusParameterMonitoring>(request);

        return FromApciPlusAsync<MonitoringProgress, IParameterMonitoringResult>((progress,
                                                                                  ct) => monitoring.ExecuteAsync(progress, ct),
                                                                                 cancellationToken);
    }
}
