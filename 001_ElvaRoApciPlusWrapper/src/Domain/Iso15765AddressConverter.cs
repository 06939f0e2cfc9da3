/*
 * Holds the ISO 15765 address filter used for address conversion.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class Iso15765AddressConverter : IIso15765AddressConverter
{
    public IIso15765AddressFilter Iso15765AdressFilter { get; set; }
}
