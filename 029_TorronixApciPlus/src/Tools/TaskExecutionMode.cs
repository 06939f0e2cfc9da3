/*
 * Two-value switch; Parallel is zero, so an unset field defaults to Parallel.
 */
namespace Torronix.ApciPlus.Tools;

internal enum TaskExecutionMode
{
    Parallel = 0,
    Sequential = 1,
}
