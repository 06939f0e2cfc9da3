/*
 * Exposes a settable ControlDTCOff flag for the pre-programming step.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands;

public interface IPreProgramming
{
    bool ControlDTCOff { get; set; }
}
