/*
 * Handles a Tea2 vehicle parameter request. It maps the request through MapperService into the
 * library's vehicle parameter request, then passes that request's ExecuteAsync to the
 * progress-aware FromApciPlusAsync. Each ParameterRequestProgress report and the final
 * IParameterResults reach the subscriber as ITea2ParameterResponse values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleParameter.Tea2;

internal class Tea2VehicleParameterRequestHandler : RequestHandlerBase<Tea2VehicleParameterRequest, ITea2ParameterResponse>
{
    public Tea2VehicleParameterRequestHandler(IMapperService mapperService) : base(mapperService)
    {
    }
    public override async Task<IObservable<ITea2ParameterResponse>> Handle(Tea2VehicleParameterRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        // Mapping runs once, when Handle is called. Every subscription to the returned observable
        // reuses this one mapped request.
        var ApciPlusRequest = MapperService.Map<global::Torronix.ApciPlus.Tea2.VehicleParameterRequest>(request);
        return await Task.FromResult(FromApciPlusAsync<global::Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterRequestProgress, global::Torronix.ApciPlus.Architecture.Results.IParameterResults>(
            executeAsync: (progress, ct) =>
            {
                return ApciPlusRequest.ExecuteAsync(progress, ct);
            },
            cancellationToken));
    }
}
