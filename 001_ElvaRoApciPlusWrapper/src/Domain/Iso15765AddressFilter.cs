/*
 * ISO 15765 address filter combining an addressing mode, a CAN identifier filter and an extension
 * byte filter.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class Iso15765AddressFilter : IIso15765AddressFilter
{
    public Iso15765Addressing Addressing { get; set; }

    public IIso11898CanIdentifierFilter CanFilter { get; set; }

    public IByteFilter ExtensionFilter { get; set; }
}
