/*
 * Handles a Tea2Plus vehicle power state query. It maps the request into the library's Tea2Plus
 * power state command, then passes that command's ExecuteAsync to the progress-aware
 * FromApciPlusAsync. Each VehiclePowerStateRequestProgress report and the final
 * IVehiclePowerStateResult are emitted as ITea2PlusVehiclePowerStateResponse values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2Plus;

internal class Tea2PlusVehiclePowerStateRequestHandler : RequestHandlerBase<Tea2PlusVehiclePowerStateRequest, ITea2PlusVehiclePowerStateResponse>
{
    public Tea2PlusVehiclePowerStateRequestHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusVehiclePowerStateResponse>> Handle(Tea2PlusVehiclePowerStateRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        // Mapping runs once, when Handle is called. Every subscription reuses this one mapped
        // command.
        var ApciPlusRequest = MapperService.Map<global::Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehiclePowerStateRequest>(request);
        return await Task.FromResult(FromApciPlusAsync<global::Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateRequest.VehiclePowerStateRequestProgress, global::Torronix.ApciPlus.Architecture.Results.IVehiclePowerStateResult>(
            executeAsync: (progress, ct) =>
            {
                return ApciPlusRequest.ExecuteAsync(progress, ct);
            },
            cancellationToken));
    }
}
