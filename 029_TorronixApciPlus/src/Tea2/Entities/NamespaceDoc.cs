/*
 * Declares an empty internal class in the Entities namespace, with no members.
 */
namespace Torronix.ApciPlus.Tea2.Entities
{

    class NamespaceDoc
    {}
}
