/*
 * Marker type that holds the documentation for the Securities namespace.
 */
using System.Runtime.CompilerServices;

namespace Torronix.ApciPlus.Tea2Plus.Securities;

[CompilerGenerated]
class NamespaceDoc
{
}
