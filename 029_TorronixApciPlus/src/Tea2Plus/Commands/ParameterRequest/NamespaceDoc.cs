
namespace Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest
{
    /// <summary>
    /// NamespaceDoc. README!
    /// </summary>
    /// <remarks>External exposed types in this namespace.
    /// External dependencies old refs to API, will get ref to API.Commands - self-contained and conserving.
    /// </remarks>
    [System.Runtime.CompilerServices.CompilerGenerated]
    class NamespaceDoc
    {
    }
}
