/*
 * Declares an empty class with no members in this namespace.
 */
namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    using System.Runtime.CompilerServices;
    [CompilerGenerated]
    class NamespaceDoc
    {
    }
}
