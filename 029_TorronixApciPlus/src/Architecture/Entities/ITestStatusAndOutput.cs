/*
 * Exposes a test's execution status together with its output as a value record.
 */
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Architecture.Entities
{
    public interface ITestStatusAndOutput
    {
        TestExecutionStatus Status { get; }

        IValueRecord Output { get; }
    }
}
