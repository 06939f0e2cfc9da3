/*
 * Commands that take a settable ICommandControl to adjust their steps.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands;

public interface ICommandControllable
{
    ICommandControl CommandControl { get; set; }
}
