/*
 * Declares only an empty internal class, with no members or behavior.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands.VehicleModeRequest
{
    internal class NamespaceDoc
    {
    }
}
