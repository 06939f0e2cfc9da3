using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Results;

namespace ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;

internal class Tea2ParameterRequestHandler : RequestHandlerBase<Tea2ParameterRequest, ITea2ParameterResponse>
{
    public Tea2ParameterRequestHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2ParameterResponse>> Handle(Tea2ParameterRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        // Qualified because the wrapper and the library both define a parameter request type.
        var internalRequest = MapperService.Map<Torronix.ApciPlus.Tea2.ParameterRequest>(request);

        // The parameter read runs only when the observable invokes the lambda, with
        // ParameterRequestProgress updates and IParameterResults.
        return await Task.FromResult(FromApciPlusAsync<ParameterRequestProgress, IParameterResults>(
            (progress, ct) => internalRequest.ExecuteAsync(progress, ct), cancellationToken));
    }
}
