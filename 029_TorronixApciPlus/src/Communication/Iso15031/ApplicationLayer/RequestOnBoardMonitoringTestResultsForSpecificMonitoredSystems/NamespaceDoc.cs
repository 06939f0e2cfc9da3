/*
 * Declares an internal class with an empty body in this namespace.
 */
namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer.RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems
{
    internal class NamespaceDoc
    {
    }
}
