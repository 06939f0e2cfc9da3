/*
 * Links a Doid and a caption to a 16-bit failure component identifier, with a translated-texts
 * flag.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class FailureComponentData : IFailureComponentData
    {
        public string Doid { get; set; }
        public string Caption { get; set; }
        public ushort FailureComponentIdentifier { get; set; }
        public bool AreTextsTranslated { get; set; }
    }
}
