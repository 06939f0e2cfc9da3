namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    /// <summary>
    /// This class exists only to supply namespace documentation in the compiled assembly, so that it is easily available to a MonoDevelop IDE client (via Intellisense).
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
