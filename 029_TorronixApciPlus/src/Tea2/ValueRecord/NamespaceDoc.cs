namespace Torronix.ApciPlus.Tea2.ValueRecord
{
    /// <summary>
    /// The Tea2.ValueRecord namespace contains classes for reading and writing Tea2 ValueRecords.
    /// </summary>
    internal class NamespaceDoc
    {

    }
}
