/*
 * Result record for an ISO 15765 detection: the protocol, the CAN id results, the bus speed and
 * the channel.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class Iso15765Result : IIso15765Result
{
    public Iso15765Result()
    {
    }

    /// <summary>
    /// Chains to the parameterless constructor and then sets all four properties; used on its own,
    /// that constructor leaves them unset.
    /// </summary>
    public Iso15765Result(
        IProtocol protocol,
        IReadOnlyList<ICanIdResult> canIdResults,
        uint speed,
        int channel)
        : this()
    {
        this.Protocol = protocol;
        this.CanIdResults = canIdResults;
        this.Speed = speed;
        this.Channel = channel;
    }

    public IProtocol Protocol { get; set; }

    public IReadOnlyList<ICanIdResult> CanIdResults { get; set; }

    public uint Speed { get; set; }

    public int Channel { get; set; }
}
