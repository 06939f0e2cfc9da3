/*
 * An on-vehicle test definition, whether the test has been executed, and its test runs.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IOnVehicleTest
    {
        IOnVehicleTestDefinition Test { get; }
        bool IsTestExecuted { get; }
        IReadOnlyList<ITestRun> TestRuns { get; }
    }
}
