/*
 * Declares an empty internal class in the WriteDataByIdentifier namespace.
 */
namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.WriteDataByIdentifier
{
    internal class NamespaceDoc
    {
    }
}
