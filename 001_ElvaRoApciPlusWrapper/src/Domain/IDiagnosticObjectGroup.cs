/*
 * A diagnostic object group: its ID, type and caption, and whether its texts are translated.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDiagnosticObjectGroup
    {
        string Id { get; }
        string Type { get; }
        string Caption { get; }
        bool AreTextsTranslated { get; }
    }
}
