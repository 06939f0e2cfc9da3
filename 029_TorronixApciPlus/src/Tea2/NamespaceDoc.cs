/*
 * Declares an empty internal class with no members and no behaviour.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Tea2
{
    internal class NamespaceDoc
    { }
}
