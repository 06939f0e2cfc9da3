/*
 * Handles a Tea2Plus vehicle parameter request. It maps the request through MapperService into the
 * library's Tea2Plus command, then passes that command's ExecuteAsync to the progress-aware
 * FromApciPlusAsync. Each ParameterRequestProgress report and the final IParameterResults are
 * emitted as ITea2PlusParameterResponse values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleParameter.Tea2Plus;

internal class Tea2PlusVehicleParameterRequestHandler : RequestHandlerBase<Tea2PlusVehicleParameterRequest, ITea2PlusParameterResponse>
{
    public Tea2PlusVehicleParameterRequestHandler(IMapperService mapperService) : base(mapperService)
    {
    }
    public override async Task<IObservable<ITea2PlusParameterResponse>> Handle(Tea2PlusVehicleParameterRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        // Mapping runs once, when Handle is called. If it throws, Handle fails before any
        // observable exists, and every subscription reuses this one mapped command.
        var ApciPlusRequest = MapperService.Map<global::Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehicleParameterRequest>(request);
        return await Task.FromResult(FromApciPlusAsync<global::Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterRequestProgress, global::Torronix.ApciPlus.Architecture.Results.IParameterResults>(
            executeAsync: (progress, ct) =>
            {
                return ApciPlusRequest.ExecuteAsync(progress, ct);
            },
            cancellationToken));
    }
}
