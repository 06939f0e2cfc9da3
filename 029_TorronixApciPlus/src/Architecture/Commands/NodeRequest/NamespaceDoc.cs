namespace Torronix.ApciPlus.Architecture.Commands.NodeRequest
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Exists only to hold the namespace comments
    /// </summary>
    [CompilerGenerated]
    class NamespaceDoc
    {
    }
}
