/*
 * Handles a Tea2 vehicle power state query. It maps the request into the library's Tea2 power
 * state request and wraps that request's ExecuteAsync in the progress-aware FromApciPlusAsync.
 * Each VehiclePowerStateRequestProgress report and the final IVehiclePowerStateResult are emitted
 * as ITea2VehiclePowerStateResponse values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2;

internal class Tea2VehiclePowerStateRequestHandler : RequestHandlerBase<Tea2VehiclePowerStateRequest, ITea2VehiclePowerStateResponse>
{
    public Tea2VehiclePowerStateRequestHandler(IMapperService mapperService) : base(mapperService)
    {
    }
    public override async Task<IObservable<ITea2VehiclePowerStateResponse>> Handle(Tea2VehiclePowerStateRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        var ApciPlusRequest = MapperService.Map<global::Torronix.ApciPlus.Tea2.Tea2VehiclePowerStateRequest>(request);
        // Task.FromResult only wraps the cold observable. Nothing is executed until a subscriber
        // appears.
        return await Task.FromResult(FromApciPlusAsync<global::Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateRequest.VehiclePowerStateRequestProgress, global::Torronix.ApciPlus.Architecture.Results.IVehiclePowerStateResult>(
            executeAsync: (progress, ct) =>
             ApciPlusRequest.ExecuteAsync(progress, ct),
            cancellationToken));
    }
}
