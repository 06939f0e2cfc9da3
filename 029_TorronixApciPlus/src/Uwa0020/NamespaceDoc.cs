/*
 * Declares an empty class with no members in this namespace.
 */
namespace Torronix.ApciPlus.Uwa0020
{
	class NamespaceDoc {}
}
