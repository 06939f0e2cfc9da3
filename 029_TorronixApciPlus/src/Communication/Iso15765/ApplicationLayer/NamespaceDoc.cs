/*
 * Declares an empty internal class with no members in this namespace.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer
{
    internal class NamespaceDoc
    {
    }
}
