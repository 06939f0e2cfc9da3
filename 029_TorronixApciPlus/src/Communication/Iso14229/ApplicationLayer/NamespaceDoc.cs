/*
 * Declares an empty internal class with no members in this namespace.
 */
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Tasks;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    internal class NamespaceDoc
    {
    }
}
