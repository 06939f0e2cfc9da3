using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Results of an onvehicle test run request
/// </summary>
public interface IOnVehicleTestRunResult
{
    /// <summary>
    /// Identifies which on vehicle test this result belongs to.
    /// </summary>
    IOnVehicleTestId Id { get; }

    // Execution status of the test (run or stopped)
    TestExecutionStatus TestExecutionStatus { get; }

    // Output (return values) of the test
    IValueRecord Output { get; }

    /// <summary>
    /// Describes how an asynchronous test was started; relevant for tests that must later be
    /// stopped.
    /// </summary>
    AsyncStartResult AsyncStartResult { get; }
}
