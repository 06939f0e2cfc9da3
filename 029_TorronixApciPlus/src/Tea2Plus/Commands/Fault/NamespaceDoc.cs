/*
 * Declares an empty internal class in the fault commands namespace.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands.Fault;

class NamespaceDoc { }
