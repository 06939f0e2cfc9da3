/*
 * A Tea2 parameter with a Level; the internal Wrapped member hides the base member and narrows its
 * type to AddressParameter.
 */
using Torronix.ApciPlus.Tea2;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IAddressParameter : ITea2Parameter
    {
        int Level { get; }
        internal new Torronix.ApciPlus.Tea2.AddressParameter Wrapped { get; }
    }
}
