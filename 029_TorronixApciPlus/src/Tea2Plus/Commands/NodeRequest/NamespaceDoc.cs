/*
 * Declares an empty internal class in the node request namespace.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;

class NamespaceDoc { }
