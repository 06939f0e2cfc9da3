/*
 * The result of one test run: the test ID, execution status, output record and async start result.
 */
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IOnVehicleTestRunResult
    {
        IOnVehicleTestId Id { get; }
        TestExecutionStatus TestExecutionStatus { get; }

        IValueRecord Output { get; }

        IAsyncStartResult AsyncStartResult { get; }
    }
}
