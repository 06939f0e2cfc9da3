/*
 * Progress response for a Tea2Plus on-vehicle test run, listing the run results.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;

public interface ITea2PlusOnVehicleTestRunResponse : IProgressResponse
{
    IReadOnlyList<IOnVehicleTestRunResult> OnVehicleTestRunResult { get; }
}
