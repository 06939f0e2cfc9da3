/*
 * Declares an empty internal class with no members.
 */
namespace Torronix.ApciPlus.Utilities;

internal class NamespaceDoc
{
}
