/*
 * One void, parameterless call; any pausing it does lives in implementations.
 */
namespace Torronix.ApciPlus.Utilities;

internal interface IExecutionControl
{
    void WaitToContinue();
}
