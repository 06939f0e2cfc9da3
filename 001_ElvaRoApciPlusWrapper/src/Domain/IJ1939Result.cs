/*
 * A J1939 architecture result: its protocol, speed and channel.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IJ1939Result
    {
        IProtocol Protocol { get; }

        uint Speed { get; }

        int Channel { get; }
    }
}
