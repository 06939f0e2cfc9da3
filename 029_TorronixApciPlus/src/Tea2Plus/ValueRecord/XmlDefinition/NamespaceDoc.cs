/*
 * Declares an empty internal class with no members or behaviour.
 */
namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    internal class NamespaceDoc
    {
    }
}
