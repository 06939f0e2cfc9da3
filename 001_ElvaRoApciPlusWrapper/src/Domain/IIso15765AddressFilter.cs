/*
 * An ISO 15765 addressing mode with a CAN identifier filter and an extension byte filter.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IIso15765AddressFilter
    {
        Iso15765Addressing Addressing { get; }
        IIso11898CanIdentifierFilter CanFilter { get; }
        IByteFilter ExtensionFilter { get; }
    }
}
