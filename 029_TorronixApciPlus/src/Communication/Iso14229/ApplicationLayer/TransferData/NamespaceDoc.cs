/*
 * Declares an empty internal class with no members in the TransferData namespace.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.TransferData
{
    internal class NamespaceDoc
    {
    }
}
