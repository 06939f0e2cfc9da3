using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands;

namespace ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2Plus;

internal class Tea2PlusFaultClearingHandler : RequestHandlerBase<Tea2PlusFaultClearingRequest, ITea2PlusFaultClearingResponse>
{
    public Tea2PlusFaultClearingHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusFaultClearingResponse>> Handle(Tea2PlusFaultClearingRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        // Maps to the library's Tea2PlusFaultClearing; it shares the progress and result types
        // with Tea2 clearing.
        var faultClearing = MapperService.Map<Tea2PlusFaultClearing>(request);

        // The lambda defers the clearing, so it executes only when the observable runs it.
        return await Task.FromResult(FromApciPlusAsync<FaultClearingProgress, IFaultClearingResults>(
            (progress, ct) => faultClearing.ExecuteAsync(progress, ct), cancellationToken));
    }
}
