/*
 * Maps the public on-vehicle test request, which holds a connection, fingerprint, test id and
 * physical address, onto the vendor-specific domain request. It runs that request through
 * FromApciPlusAsync with IOnVehicleTestRunResults and returns the shared Tea2Plus on-vehicle test
 * response type.
 */
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Results;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Bendix
{
    internal class BendixOnVehicleTestRunHandler : RequestHandlerBase<BendixOnVehicleTestRunRequest, ITea2PlusOnVehicleTestRunResponse>
    {
        public BendixOnVehicleTestRunHandler(IMapperService mapperService) : base(mapperService)
        {
        }

        public override async Task<IObservable<ITea2PlusOnVehicleTestRunResponse>> Handle(BendixOnVehicleTestRunRequest request, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            var bendixOnVehicleTestRunRequest = MapperService.Map<ElvaRo.ApciPlus.Domain.Vendors.Bendix.Requests.BendixOnVehicleTestRunRequest>(request);
            // This overload's delegate receives only a token, with no progress reporter, because
            // the vendor request's ExecuteAsync takes only a cancellation token.
            return await Task.FromResult(FromApciPlusAsync<IOnVehicleTestRunResults>(
                cancellationToken => bendixOnVehicleTestRunRequest.ExecuteAsync(cancellationToken),
                cancellationToken));
        }
    }
}
