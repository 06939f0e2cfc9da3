/*
 * Declares an empty internal class in this tasks namespace; it holds no members.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class NamespaceDoc {
}
