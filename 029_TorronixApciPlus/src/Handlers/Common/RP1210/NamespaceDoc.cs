/*
 * Empty placeholder class that only carries the documentation for its namespace.
 */
namespace Torronix.ApciPlus.Handlers.Common.RP1210
{
    /// <summary>
    /// Namespace ApciPlus.Handlers.Common.RP1210
    /// </summary>
    internal class NamespaceDoc
    {
        public NamespaceDoc()
        {
        }
    }
}
