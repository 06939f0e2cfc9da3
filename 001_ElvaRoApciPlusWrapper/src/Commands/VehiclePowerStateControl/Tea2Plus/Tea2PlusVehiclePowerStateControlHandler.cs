/*
 * Handles a Tea2Plus power state control command. It maps the request into the library's Tea2Plus
 * power state control command and wraps that command's ExecuteAsync in the progress-aware
 * FromApciPlusAsync. Each VehiclePowerStateControlProgress report and the final result are emitted
 * as ITea2PlusVehiclePowerStateControlResponse values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.VehiclePowerStateControl.Tea2Plus;

internal class Tea2PlusVehiclePowerStateControlHandler : RequestHandlerBase<Tea2PlusVehiclePowerStateControlRequest, ITea2PlusVehiclePowerStateControlResponse>
{
    public Tea2PlusVehiclePowerStateControlHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusVehiclePowerStateControlResponse>> Handle(Tea2PlusVehiclePowerStateControlRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        var ApciPlusRequest = MapperService.Map<global::Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehiclePowerStateControl>(request);
        // The result type is the concrete VehiclePowerStateControlResults class, so MapperService
        // needs a mapping from that class to the response.
        return await Task.FromResult(FromApciPlusAsync<global::Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateControl.VehiclePowerStateControlProgress, global::Torronix.ApciPlus.Tea2Plus.Results.VehiclePowerStateControlResults>(
          executeAsync: (progress, ct) =>
            {
                return ApciPlusRequest.ExecuteAsync(progress, ct);
            },
            cancellationToken));
    }
}
