/*
 * Declares an empty internal class with no members in this namespace.
 */
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.WriteMemoryByAddress
{
    internal class NamespaceDoc
    {
    }
}
