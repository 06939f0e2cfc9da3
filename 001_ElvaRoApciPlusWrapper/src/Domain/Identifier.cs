/*
 * Settable record of a base identifier, an extension flag, an identifier extension and a Value
 * field.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class Identifier : IIdentifier
{
    public ushort BaseIdentifier { get; set; }

    public byte ExtensionFlag { get; set; }

    public uint IdentifierExtension { get; set; }

    public uint Value { get; set; }
}
