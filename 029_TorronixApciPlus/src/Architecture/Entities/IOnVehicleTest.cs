/*
 * Pairs a test definition with an executed flag and its list of runs.
 */
using Torronix.ApciPlus.Tea2;

namespace Torronix.ApciPlus.Architecture.Entities;

public interface IOnVehicleTest
{
	IOnVehicleTestDefinition Test { get; }
	bool IsTestExecuted { get; }
	IList<ITestRun> TestRuns { get; }
}
