/*
 * Maps the public Tea2 request to the internal APCI request and hands its token-taking
 * ExecuteAsync to the base class to produce an observable of responses. Tea2OnVehicleTestResponse
 * holds the code, value, progress, cancellation flag and error.
 */
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Extensions;
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;

internal class Tea2OnVehicleTestRequestHandler : RequestHandlerBase<Tea2OnVehicleTestRequest, ITea2OnVehicleTestResponse>
{
    public Tea2OnVehicleTestRequestHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2OnVehicleTestResponse>> Handle(Tea2OnVehicleTestRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        var tea2OnVehicleTestRequest = MapperService.Map<Tea2ApciOnVehicleTestRequest>(request);
        // The caller's token is passed along, and ExecuteAsync links it to the run's own source,
        // so cancelling it also releases a manual-stop wait.
        return await Task.FromResult(FromApciPlusAsync(ct => tea2OnVehicleTestRequest.ExecuteAsync(ct), cancellationToken));
    }
}

public class Tea2OnVehicleTestResponse : ITea2OnVehicleTestResponse, IOnVehicleTestResponse, IProgressResponse, IResponse
{
    public byte? ResponseCode { get; set; }
    public IValueRecord? Value { get; set; }
    public uint Progress { get; set; }
    public bool? Cancelled { get; set; }
    public ApciPlusWrapperException? Error { get; set; }
}
