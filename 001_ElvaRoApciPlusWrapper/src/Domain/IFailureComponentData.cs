/*
 * The caption for a failure component identifier under a Doid, with a flag for whether the texts
 * are translated.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IFailureComponentData
    {
        string Doid { get; }
        string Caption { get; }
        ushort FailureComponentIdentifier { get; }
        bool AreTextsTranslated { get; }
    }
}
