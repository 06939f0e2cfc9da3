namespace Torronix.ApciPlus.Tea2Plus.Results
{
    /// <summary>
    /// The Tea2PlusCommands package provides the production implementation of Result related commands, for the TEA2+ protocol.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
