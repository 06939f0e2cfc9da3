namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    // Namespace documentation class to have a way to add documentation to the namespace (that shows up in the documentation tree)
    class NamespaceDoc
    {
    }
}
