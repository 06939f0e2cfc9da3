/*
 * Read-only access to the result of an on-vehicle test run.
 */
using Torronix.ApciPlus.Architecture.Results;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix.Results;

public interface IBendixTestRunAsyncCompletedArgs
{
    IOnVehicleTestRunResults OnVehicleTestRunResult { get; }
}
