using static Torronix.ApciPlus.Uwa0020.VocomIoctl;

namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
/// State of IO pins for VOCOM
/// </summary>
/// <param name="mode">The mode that were configured on the pin.</param>
/// <param name="state">The state of the IO-pins.</param>
/// <param name="mask">The mask for IO-pins.</param>
public class StateOfIoPins(byte mode, byte state, byte mask)
{
    /// <summary>
    /// Copies the Ioctl DigitalIo triple field for field.
    /// </summary>
    internal StateOfIoPins(DigitalIo digitalIo)
        : this(digitalIo.Mode, digitalIo.State, digitalIo.Mask)
    {
    }

    /// <summary>
    /// Gives back the same mode, state and mask that were built, so converting both ways keeps the
    /// pin values unchanged.
    /// </summary>
    internal DigitalIo ToDigitalIo()
    {
        return new DigitalIo(Mode, State, Mask);
    }

    /// <summary>
    /// The mode that were configured on the pin.
    /// </summary>
    public byte Mode { get; } = mode;

    /// <summary>
    /// The state of the IO-pins.
    /// </summary>
    public byte State { get; } = state;

    /// <summary>
    /// The mask for IO-pins.
    /// </summary>
    public byte Mask { get; } = mask;
}
