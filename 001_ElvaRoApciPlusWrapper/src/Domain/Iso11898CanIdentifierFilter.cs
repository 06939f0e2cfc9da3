/*
 * CAN identifier filter made of a mask identifier and a pattern identifier.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class Iso11898CanIdentifierFilter : IIso11898CanIdentifierFilter
{
    public Identifier Mask { get; set; }

    public Identifier Pattern { get; set; }
}
