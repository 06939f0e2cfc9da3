/*
 * Handles an ArchitectureRequest by checking it for null and mapping it to the library's
 * architecture request type. It then returns the observable that the base helper FromApciPlusAsync
 * builds from that request's ExecuteAsync.
 */
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.Architecture;

internal class ArchitectureHandler(IMapperService mapperService)
: RequestHandlerBase<ArchitectureRequest, IArchitectureResponse>(mapperService)
{
    public override async Task<IObservable<IArchitectureResponse>> Handle(ArchitectureRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        var architectureRequest = MapperService.Map<Torronix.ApciPlus.Tools.ArchitectureRequest>(request);
        // Task.FromResult wraps the observable that is already built, so this await finishes at
        // once.
        return await Task.FromResult(FromApciPlusAsync<Torronix.ApciPlus.Tools.ArchitectureRequestProgressChangeArgs, Torronix.ApciPlus.Tools.ArchitectureResults>(
                           (progress, ct) => architectureRequest.ExecuteAsync(progress, ct),
                           cancellationToken));
    }
}
