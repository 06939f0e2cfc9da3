using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands;

namespace ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2Plus;

internal class Tea2PlusFaultRequestHandler : RequestHandlerBase<Tea2PlusFaultRequest, ITea2PlusFaultResponse>
{
    public Tea2PlusFaultRequestHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusFaultResponse>> Handle(Tea2PlusFaultRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        // The target is fully qualified because this wrapper's request type has the same name as
        // the library's.
        var tea2PlusFaultRequest = MapperService.Map<Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusFaultRequest>(request);

        // The lambda defers execution; progress arrives as FaultRequestProgress and the final
        // result as IFaultResults.
        return await Task.FromResult(FromApciPlusAsync<FaultRequestProgress, IFaultResults>(
            (progress, ct) => tea2PlusFaultRequest.ExecuteAsync(progress, ct), cancellationToken));
    }
}
