/*
 * An identifier given as a base, an extension flag and an extension, and also as one Value.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IIdentifier
    {
        ushort BaseIdentifier { get; }
        byte ExtensionFlag { get; }
        uint IdentifierExtension { get; }
        uint Value { get; }
    }
}
