/*
 * Declares an empty internal class in the fingerprint request namespace.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands.FingerprintRequest;

class NamespaceDoc { }
