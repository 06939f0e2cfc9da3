namespace Torronix.ApciPlus.CommunicationBroking
{
    /// <summary>
    /// The CommunicationBroking.dll assembly contains utilities for finding and connecting to vehicles.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
