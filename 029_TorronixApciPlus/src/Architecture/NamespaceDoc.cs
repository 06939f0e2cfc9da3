namespace Torronix.ApciPlus.Architecture
{
    /// <summary>
    /// The Torronix.ApciPlus.Architecture.dll assembly contains interfaces and general domain objects used in the VCL.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
