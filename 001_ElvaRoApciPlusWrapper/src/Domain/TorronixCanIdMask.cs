/*
 * Holds two CAN identifier masks, once as a uint-backed enum and once as matching uint constants.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum TorronixCanIdMask : uint
    {
        ExternalBus = 0x18DA0000,

        InternalBus = 0x1F400000,
    }

    /// <summary>
    /// Values must stay equal to the enum's.
    /// </summary>
    public static class TorronixCanIds
    {
        public const uint ExternalBus = 0x18DA0000;

        public const uint InternalBus = 0x1F400000;
    }
}
