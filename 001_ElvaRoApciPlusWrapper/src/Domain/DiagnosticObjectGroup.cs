/*
 * Identifies a diagnostic object group by Id and Type, with a caption and a translated-texts flag.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class DiagnosticObjectGroup : IDiagnosticObjectGroup
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Caption { get; set; }
        public bool AreTextsTranslated { get; set; }
    }
}
