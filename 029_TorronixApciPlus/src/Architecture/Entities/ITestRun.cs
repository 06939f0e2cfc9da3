/*
 * Pairs a test's status and output with a timestamp and an asynchronous start result.
 */
namespace Torronix.ApciPlus.Architecture.Entities
{
    public interface ITestRun : ITestStatusAndOutput
    {
        DateTime Timestamp { get; }
        AsyncStartResult AsyncStartResult { get; }
    }
}
