/*
 * Result record of a J1939 detection with the protocol, bus speed and channel.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class J1939Result : IJ1939Result
{
    public J1939Result()
    {
    }

    /// <summary>
    /// Sets all three properties; the parameterless form leaves them unset for object initializers.
    /// </summary>
    public J1939Result(IProtocol protocol, uint speed, int channel)
        : this()
    {
        this.Protocol = protocol;
        this.Speed = speed;
        this.Channel = channel;
    }

    public IProtocol Protocol { get; set; }

    public uint Speed { get; set; }

    public int Channel { get; set; }
}
