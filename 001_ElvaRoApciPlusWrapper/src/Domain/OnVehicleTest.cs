/*
 * Links one test definition with its runs and a flag showing whether the test was executed.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class OnVehicleTest : IOnVehicleTest
{
    public bool IsTestExecuted { get; set; }

    public IOnVehicleTestDefinition Test { get; set; }

    public IReadOnlyList<ITestRun> TestRuns { get; set; }
}
