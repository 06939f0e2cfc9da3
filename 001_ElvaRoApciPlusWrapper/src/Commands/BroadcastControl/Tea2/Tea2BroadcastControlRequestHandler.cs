/*
 * Handles a Tea2 broadcast control request by checking it for null and mapping it to the library's
 * BroadcastControl command. It then returns the observable that the base helper FromApciPlusAsync
 * builds from that command's ExecuteAsync, typed by its progress and result kinds.
 */
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.BroadcastControl.Tea2;

internal class Tea2BroadcastControlRequestHandler(IMapperService mapperService)
: RequestHandlerBase<Tea2BroadcastControlRequest, ITea2BroadcastControlResponse>(mapperService)
{
    public override async Task<IObservable<ITea2BroadcastControlResponse>> Handle(
        Tea2BroadcastControlRequest request,
        CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        var tea2BroadcastControlRequest = MapperService.Map<Torronix.ApciPlus.Tea2.BroadcastControl>(request);

        // Task.FromResult wraps the built observable, so the await finishes at once.
        return await Task.FromResult(FromApciPlusAsync<Torronix.ApciPlus.Architecture.Commands.BroadcastControl.BroadcastControlProgress, Torronix.ApciPlus.Architecture.Results.IBroadcastControlResults>(
                (progress, ct) => tea2BroadcastControlRequest.ExecuteAsync(progress, ct),
                cancellationToken));
    }
}
