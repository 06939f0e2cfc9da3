/*
 * Declares an empty class with no members in this namespace.
 */
namespace Torronix.ApciPlus.Error
{
    class NamespaceDoc
    {
    }
}
