using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Results;

namespace ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2;

internal class Tea2FaultClearingHandler : RequestHandlerBase<Tea2FaultClearingRequest, ITea2FaultClearingResponse>
{
    public Tea2FaultClearingHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2FaultClearingResponse>> Handle(Tea2FaultClearingRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        // Qualified with its namespace because Torronix.ApciPlus.Tea2 is not imported here.
        var faultClearing = MapperService.Map<Torronix.ApciPlus.Tea2.FaultClearing>(request);

        // Clearing runs only when the observable invokes the lambda, reporting
        // FaultClearingProgress and then IFaultClearingResults.
        return await Task.FromResult(FromApciPlusAsync<FaultClearingProgress, IFaultClearingResults>(
            (progress, ct) => faultClearing.ExecuteAsync(progress, ct), cancellationToken));
    }
}
