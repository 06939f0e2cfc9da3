namespace Torronix.ApciPlus.Architecture.Commands.FingerprintRequest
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
