/*
 * Declares an empty internal class, with no members, in the Commands namespace.
 */
using System.Runtime.CompilerServices;

namespace Torronix.ApciPlus.Architecture.Commands;

internal class NamespaceDoc { }
