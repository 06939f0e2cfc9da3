/*
 * Result of one test run: the test id, the execution status, an optional output record and an
 * optional asynchronous start result.
 */
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain;

public class OnVehicleTestRunResult : IOnVehicleTestRunResult
{
    public IOnVehicleTestId? Id { get; set; }

    public TestExecutionStatus TestExecutionStatus { get; set; }

    public IValueRecord? Output { get; set; }

    public IAsyncStartResult? AsyncStartResult { get; set; }
}
