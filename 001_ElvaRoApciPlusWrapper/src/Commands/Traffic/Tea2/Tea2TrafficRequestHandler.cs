using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.Traffic.Tea2;

/// <summary>
/// Handles TEA2 traffic requests.
/// </summary>
/// <remarks>
/// Initializes a new instance of the <see cref="Tea2TrafficRequestHandler"/> class.
/// </remarks>
/// <param name="mapperService">The mapper service.</param>
internal class Tea2TrafficRequestHandler(IMapperService mapperService) : RequestHandlerBase<Tea2TrafficRequest, ITea2TrafficRequestResponse>(mapperService)
{
    /// <summary>
    /// Handles the specified request.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <exception cref="System.ArgumentNullException">request.</exception>
    public override async Task<IObservable<ITea2TrafficRequestResponse>> Handle(Tea2TrafficRequest request, CancellationToken cancellationToken)
    {
        // Fails before any mapping so a null request surfaces as an argument error rather than an
        // exception thrown by the mapper.
        ArgumentNullException.ThrowIfNull(request);

        // The library command is built once here; the lambda below captures this instance, so each
        // execution reuses the same mapped settings.
        var lTrafficRequest = MapperService.Map<Torronix.ApciPlus.Tea2.TrafficRequest>(request);

        // FromApciPlusAsync returns the stream synchronously; Task.FromResult only adapts it to
        // the asynchronous handler signature.
        return await Task.FromResult(FromApciPlusAsync<Torronix.ApciPlus.Architecture.Commands.TrafficRequest.TrafficRequestProgress, Torronix.ApciPlus.Architecture.Results.ITrafficRequestResults>(
            (progress, ct) => lTrafficRequest.ExecuteAsync(progress, ct),
            cancellationToken));
    }
}
