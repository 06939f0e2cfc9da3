namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    /// <exclude />
    internal class NamespaceDoc
    {
    }
}
