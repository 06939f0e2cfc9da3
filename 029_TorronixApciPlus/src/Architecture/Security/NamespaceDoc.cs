using System.Runtime.CompilerServices;

namespace Torronix.ApciPlus.Architecture.Security;

/// <summary>
/// A class for prevention of an issue in Live Documents
/// </summary>
[CompilerGenerated]
class NamespaceDoc
{
}
