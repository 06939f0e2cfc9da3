/*
 * A CAN identifier given both as a number and as hex text.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface ICanIdResult
    {
        uint CanId { get; }
        string AsHex { get; }
    }
}
