/*
 * Maps the public Tea2Plus test request to the library's Tea2PlusOnVehicleTestRequest and wraps
 * its ExecuteAsync, which takes a progress reporter and a token, into an observable through the
 * base class. The generic arguments fix the progress type to TestRequestProgress and the result
 * type to IOnVehicleTestRequestResults. Tea2PlusOnVehicleTestResponse holds the result list,
 * progress, cancellation flag and error.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Extensions;
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2Plus;

internal class Tea2PlusOnVehicleTestRequestHandler : RequestHandlerBase<Tea2PlusOnVehicleTestRequest, ITea2PlusOnVehicleTestResponse>
{
    public Tea2PlusOnVehicleTestRequestHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusOnVehicleTestResponse>> Handle(Tea2PlusOnVehicleTestRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        var tea2PlusOnVehicleTestRequest = MapperService.Map<Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusOnVehicleTestRequest>(request);
        return await Task.FromResult(FromApciPlusAsync<Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest.TestRequestProgress, Torronix.ApciPlus.Architecture.Results.IOnVehicleTestRequestResults>(
            (progress, ct) => tea2PlusOnVehicleTestRequest.ExecuteAsync(progress, ct), cancellationToken));
    }
}

public class Tea2PlusOnVehicleTestResponse : ITea2PlusOnVehicleTestResponse, IOnVehicleTestResponse, IProgressResponse, IResponse
{
    public IReadOnlyList<IOnVehicleTest>? OnVehicleTestRequestResults { get; set; }
    public bool? Cancelled { get; set; }
    public uint Progress { get; set; }
    public ApciPlusWrapperException? Error { get; set; }
}
