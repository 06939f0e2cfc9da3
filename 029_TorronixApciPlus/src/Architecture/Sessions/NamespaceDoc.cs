namespace Torronix.ApciPlus.Architecture.Sessions;

/// <summary>
/// This namespace consists of classes describing session functionality.
/// </summary>
[System.Runtime.CompilerServices.CompilerGenerated]
class NamespaceDoc
{
}
