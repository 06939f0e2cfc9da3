/*
 * Mask and pattern identifiers used to filter CAN IDs.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IIso11898CanIdentifierFilter
    {
        Identifier Mask { get; }
        Identifier Pattern { get; }
    }
}
