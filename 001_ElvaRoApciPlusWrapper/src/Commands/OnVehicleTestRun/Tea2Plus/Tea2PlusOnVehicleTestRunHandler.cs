/*
 * Runs a Tea2Plus test run as an observable in which the caller's token does not cancel execution
 * directly. Cancelling it calls Stop on the run and ignores any exception from Stop. Execution
 * gets stopCts.Token instead, and stopCts is disposed in Finally once the observable ends.
 */
using System.Reactive.Linq;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Extensions;
using ElvaRo.ApciPlusWrapper.Interfaces;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;

internal class Tea2PlusOnVehicleTestRunHandler : RequestHandlerBase<Tea2PlusOnVehicleTestRunRequest, ITea2PlusOnVehicleTestRunResponse>
{
    public Tea2PlusOnVehicleTestRunHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusOnVehicleTestRunResponse>> Handle(Tea2PlusOnVehicleTestRunRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        var tea2PlusOnVehicleTestRunRequest = MapperService.Map<Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusOnVehicleTestRun>(request);

        var stopCts = new CancellationTokenSource();
        cancellationToken.Register(() =>
            {
                try
                {
                    tea2PlusOnVehicleTestRunRequest.Stop();
                }
                catch
                {
                }
            });

        return await Task.FromResult(
            FromApciPlusAsync<Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRun.TestRunProgress, Torronix.ApciPlus.Architecture.Results.IOnVehicleTestRunResults>(
                (progress, ct) => tea2PlusOnVehicleTestRunRequest.ExecuteAsync(progress, ct), stopCts.Token)
            .Finally(() =>
            {
                stopCts.Dispose();
            })
            );
    }
}
