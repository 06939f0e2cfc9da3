using System.Runtime.CompilerServices;

[assembly: InternalsVisibleToAttribute("Torronix.ApciPlus.Rp1210.Bundle.Program.exe")]
[assembly: InternalsVisibleToAttribute("Torronix.ApciPlus.Rp1210.Bundle.Program32.exe")]

namespace Torronix.ApciPlus.Rp1210
{
    /// <summary>
    ///     Summary description for NamespaceDoc.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
