using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.VceLog.Tea2;

/// <summary>
/// Handles TEA2 VCE Log requests.
/// </summary>
/// <remarks>
/// Initializes a new instance of the <see cref="Tea2VceLogRequestHandler"/> class.
/// </remarks>
/// <param name="mapperService">The mapper service.</param>
internal class Tea2VceLogRequestHandler(IMapperService mapperService) : RequestHandlerBase<Tea2VceLogRequest, ITea2VceLogResponse>(mapperService)
{
    /// <summary>
    /// Handles the specified request.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <exception cref="System.ArgumentNullException">request.</exception>
    public override async Task<IObservable<ITea2VceLogResponse>> Handle(Tea2VceLogRequest request, CancellationToken cancellationToken)
    {
        // Fails before any mapping so a null request surfaces as an argument error rather than an
        // exception thrown by the mapper.
        ArgumentNullException.ThrowIfNull(request);

        // The library command is built once here; the lambda below captures this instance, so each
        // execution reuses the same mapped settings.
        var lVceLogRequest = MapperService.Map<Torronix.ApciPlus.Tea2.VceLogRequest>(request);

        // FromApciPlusAsync returns the stream synchronously; Task.FromResult only adapts it to
        // the asynchronous handler signature, so no work waits here.
        return await Task.FromResult(FromApciPlusAsync<Torronix.ApciPlus.Architecture.Commands.VceLogRequest.VceLogRequestProgress, Torronix.ApciPlus.Architecture.Results.IVceLogResults>(
            (progress, ct) => lVceLogRequest.ExecuteAsync(progress, ct),
            cancellationToken));
    }
}
