using System.Runtime.CompilerServices;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// A class for prevention of an issue in Live Documents
/// </summary>
[CompilerGenerated]
class NamespaceDoc
{
}
