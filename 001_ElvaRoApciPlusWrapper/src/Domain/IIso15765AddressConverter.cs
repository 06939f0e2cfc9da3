/*
 * Supplies the ISO 15765 address filter that the network layer settings use.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IIso15765AddressConverter
    {
        IIso15765AddressFilter Iso15765AdressFilter { get; }
    }
}
