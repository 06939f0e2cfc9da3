/*
 * Chooses which CAN bus speed to try first, or DoNothing.
 */
namespace Torronix.ApciPlus.Tools;

public enum ArchitectureRequestProperties
{
    DoNothing = 0,
    Try250KFirst = 1,
    Try500KFirst = 2
}
