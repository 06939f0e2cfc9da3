/*
 * Marker type that holds the documentation for the Statistics namespace.
 */
using System.Runtime.CompilerServices;

namespace Torronix.ApciPlus.Tea2Plus.Statistics;

[CompilerGenerated]
class NamespaceDoc
{
}
