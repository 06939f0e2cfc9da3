using System.Runtime.CompilerServices;

namespace Torronix.ApciPlus.Tea2Plus.Sessions;

/// <summary>
/// Holds documentation for the sessions namespace only.
/// </summary>
[CompilerGenerated]
class NamespaceDoc
{
}
